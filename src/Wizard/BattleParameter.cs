using LitJson;
using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// What kind of battle a room, an invitation or a replay is: the server's battle type, the deck
	/// format, the two-pick format, the match length (rule) and whether decks are shown.
	/// </summary>
	public class BattleParameter
	{
		public const string KEY_BATTLE_TYPE = "battle_type";
		public const string KEY_DECK_FORMAT = "deck_format";
		public const string KEY_TWO_PICK_TYPE = "two_pick_type";
		public const string KEY_RULE = "room_rule";
		public const string KEY_OPEN_DECK = "is_open_deck";

		public NetworkDefine.ServerBattleType BattleType { get; set; }
		public Format DeckFormat { get; set; }
		public TwoPickFormat TwoPickFormat { get; set; }
		public RoomConnectController.BattleRule Rule { get; set; }
		public bool IsOpenDeckRoom { get; set; }

		public BattleParameter(NetworkDefine.ServerBattleType battleType, Format deckFormat, TwoPickFormat twoPickFormat, RoomConnectController.BattleRule rule, bool isOpenDeckRoom)
		{
			BattleType = battleType;
			DeckFormat = deckFormat;
			TwoPickFormat = twoPickFormat;
			Rule = rule;
			IsOpenDeckRoom = isOpenDeckRoom;
		}

		public bool IsTwoPick
		{
			get
			{
				return BattleType == NetworkDefine.ServerBattleType.TwoPick
					|| BattleType == NetworkDefine.ServerBattleType.RoomTwoPick
					|| TwoPickFormat != TwoPickFormat.None;
			}
		}

		public bool IsBackDraft
		{
			get
			{
				return TwoPickFormat == TwoPickFormat.Backdraft
					|| TwoPickFormat == TwoPickFormat.BackdraftCube
					|| TwoPickFormat == TwoPickFormat.BackdraftChaos;
			}
		}

		public bool IsSealed
		{
			get { return DeckFormat == Format.Sealed; }
		}

		//! Two-pick rooms mark their decks with the two-pick icon.
		public bool IsDisplayTwoPickIcon
		{
			get { return IsTwoPick; }
		}

		//! Takes over every setting of another parameter (as a room's answer gives it).
		public void SetBattleParameter(BattleParameter other)
		{
			BattleType = other.BattleType;
			DeckFormat = other.DeckFormat;
			TwoPickFormat = other.TwoPickFormat;
			Rule = other.Rule;
			IsOpenDeckRoom = other.IsOpenDeckRoom;
		}

		/// <summary>
		/// Reads the parameter from a server answer; a missing key gives a free battle, no format,
		/// no two pick, no rule and closed decks.
		/// </summary>
		public static BattleParameter JsonToBattleParameter(JsonData data)
		{
			return new BattleParameter(
				(NetworkDefine.ServerBattleType)Int(data, KEY_BATTLE_TYPE, (int)NetworkDefine.ServerBattleType.Free),
				(Format)Int(data, KEY_DECK_FORMAT, (int)Format.None),
				(TwoPickFormat)Int(data, KEY_TWO_PICK_TYPE, (int)TwoPickFormat.None),
				(RoomConnectController.BattleRule)Int(data, KEY_RULE, (int)RoomConnectController.BattleRule.None),
				Int(data, KEY_OPEN_DECK, 0) != 0);
		}

		private static int Int(JsonData data, string key, int fallback)
		{
			if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
			{
				return fallback;
			}
			JsonData value = data[key];
			if (value.IsBoolean)
			{
				return (bool)value ? 1 : 0;
			}
			int result;
			return int.TryParse(value.ToString(), out result) ? result : fallback;
		}
	}
}
