/*
 * Keeps a keyed store of skill build info that callers fill with SetSkillBuildInfo and read back
 * with GetSkillBuildInfo.
 */
using System.Collections.Generic;
using static SkillCreator;

public class BattleLifeTimeSharedObject
{
	private Dictionary<string, SkillBuildInfo> _skillBuildInfoSharedObject;

	public BattleLifeTimeSharedObject()
	{
		_skillBuildInfoSharedObject = new Dictionary<string, SkillBuildInfo>();
	}

	~BattleLifeTimeSharedObject()
	{
		_skillBuildInfoSharedObject.Clear();
	}

	public void SetSkillBuildInfo(string key, SkillBuildInfo value)
	{
		// The first write wins: a repeated key keeps its original value and does not throw.
		if (!_skillBuildInfoSharedObject.ContainsKey(key))
		{
			_skillBuildInfoSharedObject.Add(key, value);
		}
	}

	public SkillBuildInfo GetSkillBuildInfo(string key)
	{
		// A key that was never set yields null.
		return IDictionaryExtension.GetValueOrDefault(_skillBuildInfoSharedObject, key, null);
	}
}
