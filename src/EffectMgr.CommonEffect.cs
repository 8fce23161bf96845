using System;
using System.Collections.Generic;

public partial class EffectMgr
{
	/// <summary>
	/// A screen's common effects outside the battle. noUnloadUnusedAssets: the load is made while
	/// other assets are in use, so nothing else is released for it (the stand-in's loads never
	/// release other assets). finishCallback runs once the effects exist.
	/// </summary>
	public List<string> InitCommonEffect(string filePath, bool noUnloadUnusedAssets, Action finishCallback)
	{
		return InitCommonEffect(filePath, false, false, false, finishCallback);
	}
}
