/*
 * Wraps the gathering server requests as BaseTask subclasses. Each constructor fixes the ApiType,
 * and tasks that take arguments expose SetParameter, which fills a BaseParam subclass and stores
 * it in Params. Parse calls base.Parse and, only on ReturnCodeDef.Success, turns ResponseData into
 * objects held in the task's own get-only properties, so callers read results from the task once
 * it has finished. A few tasks also change state outside the task. Entry and received-invite
 * parsing set Data.MyPageNotifications.data.IsInviteGathering, and the confirm-deck task hands the
 * maintenance card list to the data manager.
 */
using LitJson;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Yields a single custom-deck group in the gathering's format, wrapped both as a list and as
	/// DeckGroupListData.
	/// </summary>
	public class GatheringConfirmDeckListTask : BaseTask
	{
		public Format DeckFormat { get; private set; }
		public List<DeckGroup> DeckGroupList { get; private set; }
		public DeckGroupListData DeckGroupListData { get; private set; }

		public GatheringConfirmDeckListTask()
		{
			type = ApiType.Type.GatheringConfirmDeckList;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			JsonData data = ResponseData["data"];
			// Stored on the global data manager rather than on this task, and done before any deck
			// group is built.
			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(data["maintenance_card_list"]);

			// deck_format arrives as the API's integer code and is turned into a Format before it
			// is used to build the group.
			DeckFormat = Data.ParseApiFormat(data["deck_format"].ToInt());
			DeckGroupList = new List<DeckGroup>();
			DeckGroupList.Add(DeckListUtility.CreateDeckGroup(data["deck_list"], DeckFormat, DeckAttributeType.CustomDeck));
			DeckGroupListData = new DeckGroupListData(DeckGroupList);

			return ret;
		}
	}

	public class GatheringCreateTask : BaseTask
	{
		public GatheringCreateTask()
		{
			type = ApiType.Type.GatheringCreate;
		}

		/// <summary>
		/// Copies a GatheringRule into request fields. Bools become 1 or 0, enums are sent as their
		/// integer values, and BattleStartUtcTime is converted by ConvertTime to a Unix timestamp
		/// cast to long.
		/// </summary>
		public void SetParameter(GatheringRule rule, List<DeckData> deckList)
		{
			var param = new GatheringCreateTaskParam();

			param.deck_format = Data.FormatConvertApi(rule.BattleParameterInstance.DeckFormat);
			param.join_member_limit = rule.MaxMember;
			param.is_master_joined = rule.IsOwnerEntryBattle ? 1 : 0;
			param.battle_type = (int)rule.BattleParameterInstance.Rule;
			param.watch_type = (int)rule.WatchSetting;
			param.battle_begin_timestamp = (long)ConvertTime.DateTimeToUnixTime(rule.BattleStartUtcTime);
			param.battle_hours = rule.BattleTimeHour;
			param.is_deck_entry = rule.IsEntryDeckOnly ? 1 : 0;
			param.gathering_type = (int)rule.Type;
			param.tournament_format = (int)rule.TournamentType; //トーナメントのフォーマット

			// Decks are keyed by list index as strings; for example two decks give keys "0" and
			// "1", each holding that deck's id and name. A null list leaves deck_list as an empty
			// dictionary rather than null.
			if(deckList != null)
			{
				for (int i = 0; i < deckList.Count; ++i)
				{
					param.deck_list[i.ToString()] = new DeckEntry(deckList[i]);
				}
			}

			Params = param;
		}


		/// <summary>
		/// Holds only the id and name read from the DeckData when SetParameter runs.
		/// </summary>
		public class DeckEntry
		{
			public DeckEntry(DeckData deck)
			{
				deck_no = deck.GetDeckID();
				deck_name = deck.GetDeckName();

			}
			public int deck_no;
			public string deck_name;
		}
		public class GatheringCreateTaskParam : BaseParam
		{
			public int join_member_limit;
			public int is_master_joined;
			public int deck_format;
			public int battle_type;
			public int watch_type;
			public long battle_begin_timestamp;
			public int battle_hours;
			public int gathering_type;
			public int is_deck_entry;
			public int tournament_format; //トーナメント形式[GatheringRule.eTournamentType]
			public Dictionary<string, DeckEntry> deck_list = new Dictionary<string, DeckEntry>();
		}
	}

	public class GatheringDeckListTask : BaseTask
	{
		public Format DeckFormat { private set; get; }
		public DeckGroupListData DeckGroupListData { private set; get; }

		public GatheringDeckListTask()
		{
			type = ApiType.Type.GatheringDeckList;
		}

		/// <summary>
		/// Builds the deck groups in a fixed order: custom decks in the gathering's format, then
		/// trial decks always in Rotation, then default decks in the gathering's format.
		/// </summary>
		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			JsonData data = ResponseData["data"];
			DeckFormat = Data.ParseApiFormat(data["deck_format"].ToInt());
			var gatheringDeckGrpups = new List<DeckGroup>()
			{
				DeckListUtility.CreateDeckGroup(data["deck_list"], DeckFormat, DeckAttributeType.CustomDeck),
				DeckListUtility.CreateDeckGroup(data["trial_deck_list"], Format.Rotation, DeckAttributeType.TrialDeck),
				DeckListUtility.CreateDeckGroup(data["default_deck_list"], DeckFormat, DeckAttributeType.DefaultDeck),
			};
			JsonData crossoverTrialData;
			// Crossover trial decks are optional and, when present, become a fourth group marked
			// as sample decks in Crossover format.
			if (data.TryGetValue("crossover_trial_deck_list", out crossoverTrialData))
			{
				gatheringDeckGrpups.Add(DeckListUtility.CreateDeckGroup(crossoverTrialData, Format.Crossover, DeckAttributeType.SampleDeck));
			}

			DeckGroupListData = new DeckGroupListData(gatheringDeckGrpups);

			return ret;
		}
	}

	public class GatheringEntryTask : BaseTask
	{
		public GatheringEntryTask()
		{
			type = ApiType.Type.GatheringEntry;
		}

		public class DeckEntry
		{
			public DeckEntry(DeckData deck)
			{
				deck_no = deck.GetDeckID();
				deck_name = deck.GetDeckName();

			}
			public int deck_no;
			public string deck_name;
		}

		/// <summary>
		/// id is the gathering to join; deckList supplies the decks to enter.
		/// </summary>
		public void SetParameter(string id, List<DeckData> deckList)
		{
			var param = new GatheringEntryTaskParam();

			param.gathering_id = id;

			// A null deckList sets deck_list to null, while an empty but non-null list leaves an
			// empty dictionary, so the two cases produce different params.
			if (deckList != null)
			{
				for (int i = 0; i < deckList.Count; ++i)
				{
					param.deck_list[i.ToString()] = new DeckEntry(deckList[i]);
				}
			}
			else
			{
				param.deck_list = null;
			}

			Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			// A successful entry clears the gathering-invite notification flag in shared Data.
			Data.MyPageNotifications.data.IsInviteGathering = false;

			return ret;
		}

		public class GatheringEntryTaskParam : BaseParam
		{
			public string gathering_id;
			public Dictionary<string, DeckEntry> deck_list = new Dictionary<string, DeckEntry>();
		}
	}

	public class GatheringFriendListTask : BaseTask
	{
		public List<InviteFriendData> InviteFriendList { get; private set; }

		public GatheringFriendListTask()
		{
			type = ApiType.Type.GatheringFriendList;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			InviteFriendList = new List<InviteFriendData>();

			JsonData data = ResponseData["data"];
			// Here data itself is the array of friends; each element gives both the base user
			// fields and the is_join_gathering and is_invited flags.
			for (int i = 0; i < data.Count; i++)
			{
				JsonData friendData = data[i];
				InviteFriendData user = new InviteFriendData(friendData, friendData["is_join_gathering"].ToBoolean(), friendData["is_invited"].ToBoolean());
				InviteFriendList.Add(user);
			}

			return ret;
		}

		public class InviteFriendData : GatheringUserInfo
		{
			public bool IsJoinGathering { get; private set; }
			public bool IsInvited { get; private set; }

			/// <summary>
			/// isJoinedGuild is what sets IsJoinGathering.
			/// </summary>
			public InviteFriendData(JsonData data, bool isJoinedGuild, bool isInvited) : base(data)
			{
				IsJoinGathering = isJoinedGuild;
				IsInvited = isInvited;
			}
		}
	}

	public class GatheringGetInfoTask : BaseTask
	{
		public GatheringInfo Info { get; private set; }

		public GatheringGetInfoTask()
		{
			type = ApiType.Type.GatheringGetInfo;
		}

		public void SetParameter(string id)
		{
			var param = new GatheringGetInfoTaskParam();

			param.gathering_id = id;

			Params = param;
		}

		public class GatheringGetInfoTaskParam : BaseParam
		{
			public string gathering_id;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			// GatheringInfo is built from the whole data object, not from a nested key.
			Info = new GatheringInfo(ResponseData["data"]);

			return ret;
		}
	}

	public class GatheringGetReceiveInviteTask : BaseTask
	{
		public List<UserInfo> InviteList { get; private set; }

		public GatheringGetReceiveInviteTask()
		{
			type = ApiType.Type.GatheringGetReceiveInvite;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			InviteList = new List<UserInfo>();

			JsonData data = ResponseData["data"]["invite_list"];
			for (int i = 0; i < data.Count; i++)
			{
				InviteList.Add(new UserInfo(data[i]));
			}

			// Set from this response's count, so an empty invite_list clears the notification and
			// any entry sets it.
			Data.MyPageNotifications.data.IsInviteGathering = data.Count > 0;

			return ret;
		}

		public class UserInfo
		{
			public GatheringUserInfo GatherintUserInfo { get; private set; }
			public string GatheringId { get; private set; }
			public string InviteId { get; private set; }
			/// <summary>
			/// The invite id is read from the top level, while the gathering id and its master user
			/// come from the nested gathering object.
			/// </summary>
			public UserInfo(JsonData data)
			{
				JsonData gathering = data["gathering"];
				InviteId = data["id"].ToString();
				GatheringId = gathering["id"].ToString();
				GatherintUserInfo = new GatheringUserInfo(gathering["master_user"]);
			}
		}
	}

	public class GatheringGetSelfInfoTask : BaseTask
	{
		public GatheringInfo Info { get; private set; }
		public bool HasInvite { get; private set; }
		public GatheringEntrySetting EntrySetting { get; private set; }
		public List<int> ChatStampList { get; private set; } = new List<int>();	//エントリーした選手の利用可能チャットスタンプリスト
		public string _hashTags { get; private set; }

		/// <summary>
		/// The bool only selects the ApiType, GatheringGetSelf or GatheringGetSelfWithoutInfo;
		/// Parse treats both responses the same way.
		/// </summary>
		public GatheringGetSelfInfoTask(bool isDependGatheringInfo)
		{
			type = isDependGatheringInfo ? ApiType.Type.GatheringGetSelf : ApiType.Type.GatheringGetSelfWithoutInfo;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			JsonData data = ResponseData["data"];
			// has_invite is true for any nonzero int; when the key is absent HasInvite keeps its
			// previous value, false on a new task.
			if (data.Keys.Contains("has_invite"))
			{
				HasInvite = data["has_invite"].ToInt() != 0;
			}

			// With no gathering in the response, Info becomes an empty GatheringInfo and parsing
			// stops, so EntrySetting and _hashTags stay null on a new task and ChatStampList stays
			// empty.
			if (data.Count == 0 || !data.Keys.Contains("gathering"))
			{
				Info = new GatheringInfo();
				return ret;
			}

			Info = new GatheringInfo(data);
			// EntrySetting is derived from the parsed rule, so it has to come after Info is built.
			EntrySetting = new GatheringEntrySetting(Info.Rule);

			JsonData chatStampList = data["usable_stamp_list"];
			// Stamp ids are appended to the list created with the task.
			for (int i = 0; i < chatStampList.Count; i++)
			{
				ChatStampList.Add(chatStampList[i].ToInt());
			}
			
			_hashTags = data["hash_tag"].ToString();


			return ret;
		}
	}

	/// <summary>
	/// Sends no parameters and keeps the base Parse result.
	/// </summary>
	public class GatheringInterruptTask : BaseTask
	{
		public GatheringInterruptTask()
		{
			type = ApiType.Type.GatheringInterrupt;
		}
	}

	public class GatheringInviteCancelTask : BaseTask
	{
		public GatheringInviteCancelTask()
		{
			type = ApiType.Type.GatheringInviteCancel;
		}

		public void SetParameter(string inviteId)
		{
			var param = new GatheringInviteCancelTaskParam();

			param.invite_id = inviteId;

			Params = param;

		}
		public class GatheringInviteCancelTaskParam : BaseParam
		{
			public string invite_id;
		}
	}

	public class GatheringInviteRejectTask : BaseTask
	{
		public GatheringInviteRejectTask()
		{
			type = ApiType.Type.GatheringInviteReject;
		}

		public void SetParameter(string inviteId)
		{
			var param = new GatheringInviteRejectTaskParam();

			param.invite_id = inviteId;

			Params = param;

		}
		public class GatheringInviteRejectTaskParam : BaseParam
		{
			public string invite_id;
		}
	}

	public class GatheringInviteTask : BaseTask
	{
		public GatheringInviteTask()
		{
			type = ApiType.Type.GatheringInvite;
		}

		public void SetParameter(string targetViewerId)
		{
			var param = new GatheringInviteTaskParam();

			param.target_viewer_id = targetViewerId;

			Params = param;

		}
		public class GatheringInviteTaskParam : BaseParam
		{
			public string target_viewer_id;
		}
	}

	public class GatheringInviteUserListTask : BaseTask
	{
		public class GatheringInviteUserListTaskParam : BaseParam
		{
			public int page;
			public int oldest_time;
		}

		public List<InviteUserInfo> InviteUserInfoList { get; private set; }

		//viewerIDから招待中のエントリーユーザーを参照するための辞書
		Dictionary<int, string> _inviteIdDictionary;

		public GatheringInviteUserListTask()
		{
			type = ApiType.Type.GatheringInviteUserList;
		}

		public void SetParameter()
		{
			var param = new GatheringInviteUserListTaskParam();

			// Both fields are fixed at 0 on every call, so this task always sends the same
			// parameters.
			param.page = 0;
			param.oldest_time = 0;

			Params = param;

		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			// Both collections are rebuilt on each successful parse; a viewer id that appears
			// twice maps to the later invite id.
			_inviteIdDictionary = new Dictionary<int, string>();
			InviteUserInfoList = new List<InviteUserInfo>();

			JsonData data = ResponseData["data"]["invite_list"];
			for (int i = 0; i < data.Count; i++)
			{
				InviteUserInfo user = new InviteUserInfo(data[i]);
				InviteUserInfoList.Add(user);
				_inviteIdDictionary[user.userInfo.ViewerId] = user.InviteId;
			}

			return ret;
		}

		/// <summary>
		/// Uses the dictionary from the last successful Parse; the indexer throws
		/// KeyNotFoundException for a viewer not in that list, and the call fails with
		/// NullReferenceException if no successful Parse has run yet.
		/// </summary>
		public string GetInviteIdFromViewerId(int viewerId)
		{
			return _inviteIdDictionary[viewerId];
		}

		public class InviteUserInfo
		{
			public GatheringUserInfo userInfo { get; private set; }
			public string InviteId { get; private set; }

			public InviteUserInfo(JsonData json)
			{
				InviteId = json["id"].ToString();
				userInfo = new GatheringUserInfo(json["user_info"]);
			}
		}
	}

	public class GatheringKickTask : BaseTask
	{
		public GatheringKickTask()
		{
			type = ApiType.Type.GatheringKick;
		}

		public void SetParameter(string targetViewerId, bool isRestrict)
		{
			var param = new GatheringKickTaskParam();

			param.target_viewer_id = targetViewerId;
			param.is_restrict = isRestrict ? 1 : 0;       // 1:排除後参加禁止、0:禁止しない

			Params = param;

		}
		public class GatheringKickTaskParam : BaseParam
		{
			public string target_viewer_id;
			public int is_restrict;
		}
	}

	public class GatheringLeaveTask : BaseTask
	{
		public GatheringLeaveTask()
		{
			type = ApiType.Type.GatheringLeave;
		}
	}

	public class GatheringRankingTask : BaseTask
	{
		public List<RankingUserInfo> RankingList { get; private set; }

		public GatheringRankingTask()
		{
			type = ApiType.Type.GatheringRanking;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}

			JsonData data = ResponseData["data"]["ranking"];
			RankingList = new List<RankingUserInfo>();

			// Entries are kept in response order; Order comes from rank and WinCount from score,
			// not from the position in the list.
			for(int i=0; i < data.Count; ++i)
			{
				RankingUserInfo user = new RankingUserInfo(data[i]);
				RankingList.Add(user);
			}

			return ret;
		}

		public class RankingUserInfo
		{
			public GatheringUserInfo gatheringUserInfo { get; private set; }
			public int Order { get; private set; }
			public int WinCount { get; private set; }

			public RankingUserInfo(JsonData data)
			{
				gatheringUserInfo = new GatheringUserInfo(data["user"]);
				Order = data["rank"].ToInt();
				WinCount = data["score"].ToInt();
			}
		}

	}


	/// <summary>
	/// Uses the same GatheringCreate ApiType as GatheringCreateTask, but its param class adds
	/// is_reset and has no battle_hours or is_deck_entry fields.
	/// </summary>
	public class GatheringTornamentCreateTask : BaseTask
	{
		public GatheringTornamentCreateTask()
		{
			type = ApiType.Type.GatheringCreate;
		}

		public void SetParameter(GatheringRule rule, List<DeckData> deckList)
		{
			var param = new TornamentGatheringCreateTaskParam();
			param.gathering_type    = (int)rule.Type;
			param.join_member_limit = rule.MaxMember;
			param.is_master_joined  = rule.IsOwnerEntryBattle ? 1 : 0;
			param.deck_format       = Data.FormatConvertApi(rule.BattleParameterInstance.DeckFormat);
			param.battle_type       = (int)rule.BattleParameterInstance.Rule;
			param.watch_type        = (int)rule.WatchSetting;
			param.battle_begin_timestamp = (long)ConvertTime.DateTimeToUnixTime(rule.BattleStartUtcTime);

			if (deckList != null)
			{
				for (int i = 0; i < deckList.Count; ++i)
				{
					param.deck_list[i.ToString()] = new DeckEntry(deckList[i]);
				}
			}
			param.tournament_format = (int)rule.TournamentType; //トーナメントのフォーマット

			// is_reset follows rule.IsReset only for double elimination; for any other tournament
			// type it is sent as 0 even when IsReset is true.
			if(rule.TournamentType == GatheringRule.eTournamentType.DOUBLE_ELIMINATION)
			{
				param.is_reset = rule.IsReset ? 1 : 0;          //リセットマッチの有無
			}
			else
			{
				param.is_reset = 0;
			}
						
			Params = param;
		}

		public class DeckEntry
		{
			public DeckEntry(DeckData deck)
			{
				deck_no = deck.GetDeckID();
				deck_name = deck.GetDeckName();

			}
			public int deck_no;
			public string deck_name;
		}
		public class TornamentGatheringCreateTaskParam : BaseParam
		{
			public int gathering_type;
			public int is_reset; //リセットマッチの有無
			public int join_member_limit;
			public int is_master_joined;
			public int deck_format;
			public int battle_type;
			public int watch_type;
			public long battle_begin_timestamp;
			public int tournament_format; //トーナメント形式[GatheringRule.eTournamentType]
			public Dictionary<string, DeckEntry> deck_list = new Dictionary<string, DeckEntry>();
		}
	}
}
