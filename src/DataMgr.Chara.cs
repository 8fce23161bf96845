using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard.Battle.Card;

/// <summary>
/// DataMgr's leader characters: the character master (Master/class_chara_master, one leader a
/// line: chara_id, chara_name, clan, skin_id) and the user's own settings of each class (level,
/// record, chosen skin) that the server's user_class_list sends.
/// </summary>
public partial class DataMgr
{
	public const string CLASS_CHARA_MASTER_PATH = "Master/class_chara_master";

	private Dictionary<int, ClassCharaPrm> _charaMaster;
	private readonly Dictionary<int, ClassCharaPrm> _classPrm = new Dictionary<int, ClassCharaPrm>();

	private Dictionary<int, ClassCharaPrm> CharaMaster
	{
		get
		{
			if (_charaMaster == null)
			{
				_charaMaster = LoadCharaMaster();
			}
			return _charaMaster;
		}
	}

	private static Dictionary<int, ClassCharaPrm> LoadCharaMaster()
	{
		var master = new Dictionary<int, ClassCharaPrm>();
		TextAsset asset = Resources.Load<TextAsset>(CLASS_CHARA_MASTER_PATH);
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			return master;
		}
		string[] header = null;
		foreach (string raw in asset.text.Replace("\r", "").Split('\n'))
		{
			if (string.IsNullOrWhiteSpace(raw) || raw.StartsWith("#"))
			{
				continue;
			}
			string[] cols = raw.Split('\t');
			if (header == null)
			{
				header = cols;
				continue;
			}
			Func<string, string> col = name =>
			{
				int i = Array.IndexOf(header, name);
				return i >= 0 && i < cols.Length ? cols[i].Trim() : string.Empty;
			};
			int charaId = int.Parse(col("chara_id"));
			master[charaId] = new ClassCharaPrm(charaId, col("chara_name"), CardBasePrm.GetClanType(col("clan")), int.Parse(col("skin_id")));
		}
		return master;
	}

	/// <summary>
	/// The character of the id; null when the master has none.
	/// </summary>
	public ClassCharaPrm GetCharaPrmByCharaId(int charaId)
	{
		ClassCharaPrm prm;
		return CharaMaster.TryGetValue(charaId, out prm) ? prm : null;
	}

	/// <summary>
	/// The character that wears the skin; null when no character of the master does.
	/// </summary>
	public ClassCharaPrm GetCharaPrmBySkinId(int skinId)
	{
		foreach (ClassCharaPrm prm in CharaMaster.Values)
		{
			if (prm.skin_id == skinId)
			{
				return prm;
			}
		}
		return null;
	}

	/// <summary>
	/// The leader of a class: with isLocalPlayerData the user's own (the skin they chose),
	/// else the master's default leader of the class.
	/// </summary>
	public ClassCharaPrm GetCharaPrmByClassId(int classId, bool isLocalPlayerData = false)
	{
		if (isLocalPlayerData)
		{
			return GetClassPrm(classId);
		}
		foreach (ClassCharaPrm prm in CharaMaster.Values)
		{
			if ((int)prm.clan == classId)
			{
				return prm;
			}
		}
		return null;
	}

	/// <summary>
	/// The user's settings of a class, made from the master's leader the first time.
	/// </summary>
	public ClassCharaPrm GetClassPrm(int classId)
	{
		ClassCharaPrm prm;
		if (!_classPrm.TryGetValue(classId, out prm))
		{
			ClassCharaPrm leader = GetCharaPrmByClassId(classId, false);
			prm = leader != null
				? new ClassCharaPrm(leader.chara_id, leader.chara_name, leader.clan, leader.skin_id)
				: new ClassCharaPrm(classId, ClassCharaPrm.GetNameText(CardBasePrm.GetClanType(classId)), CardBasePrm.GetClanType(classId), classId);
			_classPrm[classId] = prm;
		}
		return prm;
	}

	/// <summary>
	/// The user's settings of every playable class, by class id.
	/// </summary>
	public Dictionary<int, ClassCharaPrm> GetClassPrmDictionary()
	{
		for (int classId = (int)CardBasePrm.ClanType.MIN; classId < (int)CardBasePrm.ClanType.MAX; classId++)
		{
			GetClassPrm(classId);
		}
		return _classPrm;
	}

	/// <summary>
	/// Takes the user's classes (user_class_list) and their rank match records
	/// (user_rank_match_list), each entry naming its class_id.
	/// </summary>
	public void SetClassPrm(JsonData userClassList, JsonData userRankMatchList)
	{
		SetClassPrmFromList(userClassList);
		SetClassPrmFromList(userRankMatchList);
	}

	private void SetClassPrmFromList(JsonData list)
	{
		if (list == null || !list.IsArray)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			JsonData entry = list[i];
			int classId;
			if (entry != null && entry.IsObject && entry.ContainsKey("class_id") && int.TryParse(entry["class_id"].ToString(), out classId))
			{
				GetClassPrm(classId).SetParamWithUserClassJson(entry);
			}
		}
	}

	/// <summary>
	/// The player's leader in the battle being set up: the character chosen, else the
	/// user's leader of the current deck's class.
	/// </summary>
	public ClassCharaPrm GetPlayerCharaData()
	{
		return GetCharaPrmByCharaId(_playerCharaId) ?? GetClassPrm(_playerCharaId);
	}

	public ClassCharaPrm GetEnemyCharaData()
	{
		return GetCharaPrmByCharaId(_enemyCharaId) ?? GetCharaPrmByClassId(_enemyCharaId, false) ?? GetClassPrm(_enemyCharaId);
	}

	public int GetPlayerSkinId()
	{
		return GetPlayerCharaData().skin_id;
	}

	public int GetEnemySkinId()
	{
		return GetEnemyCharaData().skin_id;
	}

	public int GetPlayerClassId()
	{
		return (int)GetPlayerCharaData().clan;
	}
}
