namespace Wizard
{
	/// <summary>
	/// Values the game's APIs share: the maintenance codes that the server lists in a header, the
	/// battle types of the room APIs, and which error codes only close their dialog.
	/// </summary>
	public static class NetworkDefine
	{
		/// <summary>
		/// The server sends these as numbers in data_headers.maintenance_list.
		/// </summary>
		public enum MAINTENANCE_TYPE
		{
			BATTLE_PASS = 1,
			BOSS_RUSH = 2,
			CHAT_GATHERING = 3,
			CHAT_GUILD = 4,
			COLOSSEUM = 5,
			DECK_MAINTENANCE = 6,
			FREEBATTLE_AVATAR = 7,
			FREEBATTLE_CROSSOVER = 8,
			FREEBATTLE_MYROTATION = 9,
			FREEBATTLE_PREROTATION = 10,
			FREEBATTLE_ROTATION = 11,
			FREEBATTLE_UNLIMITED = 12,
			FRIEND_MAINTENANCE = 13,
			GATHERING_ALL = 14,
			GATHERING_AVATAR = 15,
			GATHERING_CREATE = 16,
			GATHERING_CROSSOVER = 17,
			GATHERING_MYROTATION = 18,
			GIFT_MAINTENANCE = 19,
			GUILD_MAINTENANCE = 20,
			MISSION_MAINTENANCE = 21,
			NEWREPLAY_ALL = 22,
			NEWREPLAY_EXCLUDE_ROTATION = 23,
			NEWREPLAY_RECORD = 24,
			PAYMENT_MAINTENANCE_STEAM = 25,
			PRACTICE_PUZZLE = 26,
			RANKBATTLE_CROSSOVER = 27,
			RANKBATTLE_ROTATION = 28,
			RANKBATTLE_UNLIMITED = 29,
			REPLAY_ALL = 30,
			ROOM_ALL_MAINTENANCE = 31,
			ROOM_BATTLE_MAINTENANCE = 32,
			ROOM_FORMAT_AVATAR = 33,
			ROOM_FORMAT_CROSSOVER = 34,
			ROOM_FORMAT_HOF = 35,
			ROOM_FORMAT_MYROTATION = 36,
			ROOM_FORMAT_WINDFALL = 37,
			ROOM_PRE_ROTATION = 38,
			ROOM_ROTATION = 39,
			ROOM_RULE_BO1 = 40,
			ROOM_RULE_BO3 = 41,
			ROOM_RULE_BO3_BAN1 = 42,
			ROOM_RULE_BO5 = 43,
			ROOM_RULE_BO5_BAN1 = 44,
			ROOM_RULE_TWO_PICK = 45,
			ROOM_RULE_TWO_PICK_BACKDRAFT = 46,
			ROOM_RULE_TWO_PICK_BO3 = 47,
			ROOM_RULE_TWO_PICK_BO5 = 48,
			ROOM_RULE_TWO_PICK_CHAOS = 49,
			ROOM_RULE_TWO_PICK_CHAOS_BACKDRAFT = 50,
			ROOM_RULE_TWO_PICK_CHAOS_BO3 = 51,
			ROOM_RULE_TWO_PICK_CHAOS_BO5 = 52,
			ROOM_RULE_TWO_PICK_CUBE_BACKDRAFT = 53,
			ROOM_RULE_TWO_PICK_CUBE_BO3 = 54,
			ROOM_RULE_TWO_PICK_CUBE_BO5 = 55,
			ROOM_RULE_TWO_PICK_QUBE = 56,
			ROOM_TWOPICK_MAINTENANCE = 57,
			ROOM_UNLIMITED = 58,
			ROOM_WATCHING_MAINTENANCE = 59,
			SECRET_BOSS_BATTLE = 60,
			SHOP_BUILDDECK_MAINTENANCE = 61,
			SHOP_CARDPACK_MAINTENANCE = 62,
			SHOP_ITEM_MAINTENANCE = 63,
			SHOP_SKIN_MAINTENANCE = 64,
			SHOP_SLEEVE_MAINTENANCE = 65,
			SPOTCARD_EXCHANGE = 66,
		}

		/// <summary>
		/// Battle type as the room and matching APIs number it.
		/// </summary>
		public enum ServerBattleType
		{
			Free = 1,
			OpenRoom = 2,
			TwoPick = 3,
			RoomTwoPick = 4,
			BO3 = 5,
			Gathering = 6,
			OfflineEvent = 7,
		}

		/// <summary>
		/// Codes of 300 and above are refusals of one feature: the player only closes the dialog
		/// and stays on the screen. Lower codes (session, account, version) send the player back.
		/// </summary>
		public static bool IsCloseOnlyDialogError(int resultCode)
		{
			return resultCode >= 300;
		}
	}
}
