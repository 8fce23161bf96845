using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// A quest opponent as the quest selection lists it: its battle, name and difficulty, the
	/// missions (stars) reached, the formats and classes that earn bonus points, the win bonus,
	/// and why it can't be played now (PlayFactor) with the notices shown on its button.
	/// </summary>
	public class QuestOpponentData
	{
		public QuestBattleData BattleData { get; private set; }
		public string Name { get; private set; }
		public string Difficulty { get; private set; }
		public int QuestNum { get; private set; }
		public int ClearNum { get; private set; }
		public List<Format> BonusFormatList { get; private set; }
		public List<int> BonusClassList { get; private set; }
		public bool IsEnableWinBonusPoint { get; private set; }
		public int WinCountForWinBonusPoint { get; private set; }
		public bool IsPlayable { get; private set; }
		public string PlayFactor { get; private set; }

		/// <summary>
		/// Null when the button shows no notice.
		/// </summary>
		public string NoticeLabel { get; private set; }

		/// <summary>
		/// Null when the button shows no mock battle label.
		/// </summary>
		public string MockBattleLabel { get; private set; }

		/// <summary>
		/// From {battle_data, name, difficulty, quest_num, clear_num, bonus_format_list,
		/// bonus_class_list, is_enable_win_bonus_point, win_count_for_win_bonus_point, is_playable,
		/// play_factor, notice_label, mock_battle_label}; formats come as the APIs number them.
		/// </summary>
		public QuestOpponentData(JsonData data)
		{
			JsonData battle;
			BattleData = new QuestBattleData(data.TryGetValue("battle_data", out battle) && battle != null && battle.IsObject ? battle : data);
			Name = data.GetValueOrDefault("name", string.Empty);
			Difficulty = data.GetValueOrDefault("difficulty", string.Empty);
			QuestNum = data.GetValueOrDefault("quest_num", 0);
			ClearNum = data.GetValueOrDefault("clear_num", 0);
			BonusFormatList = new List<Format>();
			foreach (int number in Ints(data, "bonus_format_list"))
			{
				BonusFormatList.Add(Data.ParseApiFormat(number));
			}
			BonusClassList = Ints(data, "bonus_class_list");
			IsEnableWinBonusPoint = data.GetValueOrDefault("is_enable_win_bonus_point", false);
			WinCountForWinBonusPoint = data.GetValueOrDefault("win_count_for_win_bonus_point", 0);
			IsPlayable = data.GetValueOrDefault("is_playable", true);
			PlayFactor = data.GetValueOrDefault("play_factor", string.Empty);
			NoticeLabel = data.ContainsKey("notice_label") ? data.GetValueOrDefault("notice_label", string.Empty) : null;
			MockBattleLabel = data.ContainsKey("mock_battle_label") ? data.GetValueOrDefault("mock_battle_label", string.Empty) : null;
		}

		private static List<int> Ints(JsonData data, string key)
		{
			List<int> list = new List<int>();
			JsonData array;
			if (data.TryGetValue(key, out array) && array != null && array.IsArray)
			{
				for (int i = 0; i < array.Count; i++)
				{
					list.Add(array[i].ToInt());
				}
			}
			return list;
		}
	}
}
