using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// MasterDataMgr's battle tables, each read from Resources/Master on first use: the battle
	/// log's information rows (battle_info, fusion_battle_info), the high rank leaders' evolve
	/// effects (high_rank_effect) and the tutorial's chapter list (tutorial_area_select.json).
	/// </summary>
	public partial class MasterDataMgr
	{
		private List<BattleInfoMasterData> _battleInfo;
		private List<BattleInfoMasterData> _fusionBattleInfo;
		private Dictionary<string, List<HighRankEffectInfo>> _highRankEffect;
		private List<JsonData> _tutorialAreaSelectList;

		/// <summary>The battle information rows shown for one side, in table order.</summary>
		public List<BattleInfoMasterData> GetBattleInfo(bool isPlayer)
		{
			if (_battleInfo == null)
			{
				_battleInfo = LoadBattleInfo("battle_info");
			}
			return _battleInfo.FindAll(info => info.IsForSide(isPlayer));
		}

		/// <summary>The rows of the fusion part of the battle information.</summary>
		public List<BattleInfoMasterData> FusionBattleInfo
		{
			get
			{
				if (_fusionBattleInfo == null)
				{
					_fusionBattleInfo = LoadBattleInfo("fusion_battle_info");
				}
				return _fusionBattleInfo;
			}
		}

		/// <summary>
		/// The evolve effects of each high rank leader skin, by "class_" + skin id. Rows: key,
		/// prefab, motions ('|' separated), delay, target bone, layer, track rotation (0/1).
		/// </summary>
		public Dictionary<string, List<HighRankEffectInfo>> HighRankEffect
		{
			get
			{
				if (_highRankEffect == null)
				{
					_highRankEffect = new Dictionary<string, List<HighRankEffectInfo>>();
					foreach (string[] row in LoadRows("high_rank_effect"))
					{
						if (row.Length < 2)
						{
							continue;
						}
						HighRankEffectInfo info = new HighRankEffectInfo();
						info.Prefab = row[1];
						if (row.Length > 2)
						{
							info.Motions.AddRange(row[2].Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries));
						}
						if (row.Length > 3)
						{
							int.TryParse(row[3], out info.Delay);
						}
						if (row.Length > 4)
						{
							info.TargetBoneName = row[4];
						}
						if (row.Length > 5)
						{
							int.TryParse(row[5], out info.Layer);
						}
						info.IsTrackRotation = row.Length > 6 && row[6] == "1";
						List<HighRankEffectInfo> list;
						if (!_highRankEffect.TryGetValue(row[0], out list))
						{
							list = new List<HighRankEffectInfo>();
							_highRankEffect[row[0]] = list;
						}
						list.Add(info);
					}
				}
				return _highRankEffect;
			}
		}

		/// <summary>The tutorial's chapters, each in the form the story's chapter list is sent in.</summary>
		public List<JsonData> TutorialAreaSelectList
		{
			get
			{
				if (_tutorialAreaSelectList == null)
				{
					_tutorialAreaSelectList = new List<JsonData>();
					TextAsset asset = Resources.Load<TextAsset>(MASTER_PATH + "tutorial_area_select");
					if (asset != null && !string.IsNullOrEmpty(asset.text))
					{
						JsonData chapters = JsonMapper.ToObject(asset.text);
						for (int i = 0; chapters.IsArray && i < chapters.Count; i++)
						{
							_tutorialAreaSelectList.Add(chapters[i]);
						}
					}
				}
				return _tutorialAreaSelectList;
			}
		}

		private static List<BattleInfoMasterData> LoadBattleInfo(string name)
		{
			List<BattleInfoMasterData> list = new List<BattleInfoMasterData>();
			foreach (string[] row in LoadRows(name))
			{
				list.Add(new BattleInfoMasterData(row));
			}
			return list;
		}
	}
}
