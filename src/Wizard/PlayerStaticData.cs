using System;
using System.Collections.Generic;
using Cute;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The player's own standing data for every screen: who the player is, what goods they hold,
	/// their agreements and the server's clock. Tasks update it from the answers (reward_list
	/// carries the new held count of each goods named). Ranks and textures sit in the other
	/// PlayerStaticData files.
	/// </summary>
	public partial class PlayerStaticData
	{
		public enum AgreementState
		{
			None,
			Agreed,
			Reset,
		}

		public enum LootBoxType
		{
			GACHA,
			TWOPICK,
			SEALED,
			COLOSSEUM,
			COMPETITION,
			SPECIAL_CRYSTAL,
		}

		/// <summary>
		/// Held count of each goods, by type and id (currency has id 0).
		/// </summary>
		private static readonly Dictionary<UserGoods.Type, Dictionary<long, int>> haveGoods = new Dictionary<UserGoods.Type, Dictionary<long, int>>();

		private static readonly HashSet<LootBoxType> lootBoxRegulations = new HashSet<LootBoxType>();

		public static int UserViewerID
		{
			get { return Certification.ViewerId; }
		}

		public static string UserName = "";
		public static string UserCountryCode = "";
		public static long UserEmblemID;
		public static int UserDegreeID;
		public static string UserBirthDay = "";
		public static bool IsOfficialUser;
		public static bool IsOfficialUserDisplay;

		public static AgreementState _tosAgreementState = AgreementState.None;
		public static AgreementState _privacyPolicyAgreementState = AgreementState.None;
		public static AgreementState KorAuthorityAgreementState = AgreementState.None;

		public static int UserRupyCount
		{
			get { return GetHaveUserGoods(UserGoods.Type.Rupy, 0); }
		}

		public static int UserRedEtherCount
		{
			get { return GetHaveUserGoods(UserGoods.Type.RedEther, 0); }
		}

		/// <summary>
		/// Item ids of the tickets the entry screens show.
		/// </summary>
		public const int CHALLENGE_TICKET_ITEM_ID = 1;
		public const int COLOSSEUM_TICKET_ITEM_ID = 2;
		public const int ORB_ITEM_ID = 3;

		public static int UserChallengeTicketNum
		{
			get { return GetItemNum(CHALLENGE_TICKET_ITEM_ID); }
		}

		public static int UserColosseumTicketNum
		{
			get { return GetItemNum(COLOSSEUM_TICKET_ITEM_ID); }
		}

		public static int UserOrbNum
		{
			get { return GetItemNum(ORB_ITEM_ID); }
		}

		/// <summary>
		/// Held count of one goods; what the player never had counts 0.
		/// </summary>
		public static int GetHaveUserGoods(UserGoods.Type type, long id)
		{
			Dictionary<long, int> byId;
			int number;
			if (haveGoods.TryGetValue(type, out byId) && byId.TryGetValue(id, out number))
			{
				return number;
			}
			return 0;
		}

		public static void SetHaveUserGoods(UserGoods.Type type, long id, int number)
		{
			Dictionary<long, int> byId;
			if (!haveGoods.TryGetValue(type, out byId))
			{
				byId = new Dictionary<long, int>();
				haveGoods[type] = byId;
			}
			byId[id] = number;
			// The top bars show the rupies and crystals held (a count-up shows its first number by UpdateLastRupyNum).
			if ((type == UserGoods.Type.Rupy || type == UserGoods.Type.Crystal) && UIManager.GetInstance() != null)
			{
				UIManager.GetInstance().UpDateRupyNum();
			}
			// The cards held are also the deck screens' own cards (DataMgr's, set at the start from the load).
			if (type == UserGoods.Type.Card && GameMgr.GetIns() != null)
			{
				GameMgr.GetIns().GetDataMgr().SetPossessionCardNum((int)id, number);
			}
			// Emblems and degrees held are the ones the profile offers (the master's acquired marks).
			if (number > 0 && type == UserGoods.Type.Emblem && Data.Master.EmblemMgr.IsContainsInMaster(id))
			{
				Data.Master.EmblemMgr.Acquired(id);
			}
			if (number > 0 && type == UserGoods.Type.Degree)
			{
				Data.Master.DegreeMgr.Acquired((int)id);
			}
		}

		public static int GetItemNum(int itemId)
		{
			return GetHaveUserGoods(UserGoods.Type.Item, itemId);
		}

		public static void InitializeItemNum(int itemId, int number)
		{
			SetHaveUserGoods(UserGoods.Type.Item, itemId, number);
		}

		/// <summary>
		/// Takes a reward_list: each entry {reward_type, reward_detail_id, reward_number} sets the
		/// held count of that goods. A missing list changes nothing.
		/// </summary>
		public static void UpdateHaveUserGoodsNumByJsonData(JsonData rewardList)
		{
			if (rewardList == null || !rewardList.IsArray)
			{
				return;
			}
			for (int i = 0; i < rewardList.Count; i++)
			{
				JsonData entry = rewardList[i];
				UserGoods.Type type = (UserGoods.Type)entry.GetValueOrDefault("reward_type", 0);
				long id = entry.GetValueOrDefault("reward_detail_id", 0L);
				SetHaveUserGoods(type, id, entry.GetValueOrDefault("reward_number", 0));
			}
		}

		public static bool IsLootBoxRegulation(LootBoxType type)
		{
			return lootBoxRegulations.Contains(type);
		}

		/// <summary>
		/// A purchase gets the loot box notice when any kind is regulated.
		/// </summary>
		public static bool IsPurchaseNotificationOfLootBox()
		{
			return lootBoxRegulations.Count > 0;
		}

		/// <summary>
		/// The server's clock as the last answer told it.
		/// </summary>
		public static class UserTime
		{
			private static TimeSpan offset = TimeSpan.Zero;

			public static void SetServerTime(double unixSeconds)
			{
				DateTime server = DateTimeOffset.FromUnixTimeMilliseconds((long)(unixSeconds * 1000)).LocalDateTime;
				offset = server - DateTime.Now;
			}

			public static DateTime GetNowTime()
			{
				return DateTime.Now + offset;
			}
		}
	}
}
