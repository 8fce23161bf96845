using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// What EffectUtility.CreateEffect2D needs to make a 2D effect: its name, the parent it goes
	/// under, whether it starts active, the colour code to tint it, the assets to free with it and
	/// a callback once its material is set.
	/// </summary>
	public class Effect2dCreateParam
	{
		public string EffectName = "";
		public GameObject Parent;
		public bool InitActive = true;
		public eColorCodeId? ColorCode;
		public List<string> UnloadAssetList;
		public Action MaterialSetEndCallback;
	}
}
