using System.Collections.Generic;
using LitJson;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// One side as a recovery file's "setup" recorded it: class, sleeve, character and deck
	/// ("deck": entries of "index" and "id").
	/// </summary>
	public class BattleConditionPlayerInfo
	{
		public class DeckCardInfo
		{
			public string Index { get; private set; }

			public int? CardId { get; private set; }

			public DeckCardInfo(JsonData jsonData)
			{
				JsonData value;
				Index = jsonData.GetValueOrDefault("index", string.Empty);
				CardId = jsonData.TryGetValue("id", out value) ? value.ToInt() : (int?) null;
			}
		}

		public int ClassId { get; private set; }

		public long SleeveId { get; private set; }

		public int CharaId { get; private set; }

		/// <summary>The deck in its recorded order; an unreadable entry stays as null.</summary>
		public List<DeckCardInfo> DeckCardInfos { get; private set; }

		/// <summary>
		/// useDefaultInPlayCardValue: missing numbers read as 0 rather than failing.
		/// </summary>
		public BattleConditionPlayerInfo(JsonData jsonData, bool useDefaultInPlayCardValue)
		{
			ClassId = jsonData.GetValueOrDefault("clan_type", 0);
			SleeveId = jsonData.GetValueOrDefault("sleeve_id", 0L);
			CharaId = jsonData.GetValueOrDefault("chara_id", 0);
			DeckCardInfos = new List<DeckCardInfo>();
			JsonData deck;
			if (jsonData.TryGetValue("deck", out deck) && deck.IsArray)
			{
				for (int i = 0; i < deck.Count; i++)
					DeckCardInfos.Add(deck[i] != null && deck[i].IsObject ? new DeckCardInfo(deck[i]) : null);
			}
		}
	}

	/// <summary>
	/// The enemy side of a recovery file's setup: a player's entries plus the AI that played it.
	/// AI numbers that were not recorded are null.
	/// </summary>
	public class BattleConditionEnemyInfo : BattleConditionPlayerInfo
	{
		public int? AIDifficulty { get; private set; }

		public int? AILevel { get; private set; }

		public int? AIMaxLife { get; private set; }

		public int? AIDeckId { get; private set; }

		public int? AIStyleId { get; private set; }

		public int? AIEmoteId { get; private set; }

		public BattleConditionEnemyInfo(JsonData jsonData, bool useDefaultInPlayCardValue)
			: base(jsonData, useDefaultInPlayCardValue)
		{
			AIDifficulty = ReadInt(jsonData, "ai_difficulty");
			AILevel = ReadInt(jsonData, "ai_logic_level");
			AIMaxLife = ReadInt(jsonData, "ai_max_life");
			AIDeckId = ReadInt(jsonData, "ai_deck_id");
			AIStyleId = ReadInt(jsonData, "ai_style_id");
			AIEmoteId = ReadInt(jsonData, "ai_emote_id");
		}

		private static int? ReadInt(JsonData jsonData, string key)
		{
			JsonData value;
			return jsonData.TryGetValue(key, out value) && value != null ? value.ToInt() : (int?) null;
		}
	}
}
