/*
 * Reads a room-battle restore response into read-only properties: room and node ids, battle
 * parameters, win counts, opponent or invite profile, per-class battle results, guild and friend
 * flags, and two-pick draft state. Parse runs first and fills BattleParameterInstance;
 * ParseTwoPick runs at its end and depends on that value. ParseDeckList must be called afterward
 * with the local deck groups, because it reads the deck format from BattleParameterInstance. It
 * then calls ParseBanDeck, which relies on the deck lists and entry numbers that ParseDeckList has
 * just built. Every step reads the same ResponseData held by the base task.
 */
using LitJson;
using System.Collections.Generic;
using Wizard;
using Wizard.RoomMatch;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
	public class OpenRoomBattleGetRecoveryParamTask : BaseTask
	{
		/// <summary>
		/// Profile of another player built from one JSON object. The identity fields are fixed by
		/// the constructor, while IsSameGuild and IsFriend stay settable so the task can fill them
		/// from sibling fields of the response.
		/// </summary>
		public class PlayerData
		{
			public int ViewerId { get; private set; }

			public string Name { get; private set; }

			public int Rank { get; private set; }

			public long EmblemId { get; private set; }

			public int DegreeId { get; private set; }

			public string CountryCode { get; private set; }

			public int HighFormatRank { get; private set; }

			public int BattlePoint { get; private set; }

			public bool IsOfficialUser { get; private set; }

			public bool IsSameGuild { get; set; }

			public bool IsFriend { get; set; }

			public PlayerData(JsonData data)
			{
				Name = data["userName"].ToString();
				Rank = data["rank"].ToInt();
				HighFormatRank = data["max_rank"].ToInt();
				EmblemId = data["emblemId"].ToLong();
				DegreeId = data["degreeId"].ToInt();
				CountryCode = data["country_code"].ToString();
				// oppoId is checked first and wins when both keys exist. With neither key,
				// ViewerId stays 0.
				if (data.Keys.Contains("oppoId"))
				{
					ViewerId = data["oppoId"].ToInt();
				}
				else if (data.Keys.Contains("viewer_id"))
				{
					ViewerId = data["viewer_id"].ToInt();
				}
				IsOfficialUser = data["isOfficial"].ToBoolean();
				BattlePoint = data["battlePoint"].ToInt();
			}
		}

		public string NodeURL { get; private set; }

		public int ResultReason { get; private set; }

		public string RoomID { get; private set; }

		public string DisplayRoomID { get; private set; }

		public BattleParameter BattleParameterInstance { get; private set; }

		public bool IsOwner { get; private set; }

		public RoomConnectController.FirstTurn FirstTurnType { get; private set; }

		public int OwnerWin { get; private set; }

		public int GuestWin { get; private set; }

		public string BattleId { get; private set; }

		public bool IsEnableGuildInviteButton { get; private set; }

		public bool CanUseNonPossessionCard { get; set; }

		public bool IsEnableOpponentInfo { get; private set; }

		public PlayerData OpponentInfo { get; private set; }

		public PlayerData InviteData { get; private set; }

		public bool OpponentIsFriend { get; private set; }

		public bool OpponentIsSameGuildMember { get; private set; }

		public bool OpponentIsJoinGuild { get; private set; }

		public bool OwnIsJoingGuild { get; private set; }

		public ConventionInfo ConventionInfo { get; private set; }

		public GatheringInfo GatheringInfo { get; private set; }

		public int SkipSeqNumber { get; private set; }

		public List<DeckData> SelfDeckList { get; private set; }

		public List<DeckData> OpponentDeckList { get; private set; }

		public List<int> SelfWinClassIdList { get; private set; }

		public List<int> OpponentWinClassIdList { get; private set; }

		/// <summary>
		/// True when the number of own results keyed by the opponent's viewer id differs from the
		/// number of opponent results keyed by the local viewer id. It stays false when there is no
		/// opponent info or no battle_result.
		/// </summary>
		public bool IsNeedClearOwnerWinClassHistory { get; private set; }

		public Dictionary<int, List<InitializeRoomBattle.Result>> SelfWinClassListRawData { get; private set; }

		public Dictionary<int, List<InitializeRoomBattle.Result>> OpponentWinClassListRawData { get; private set; }

		public DeckData SelfBanDeck { get; private set; }

		public DeckData OpponentBanDeck { get; private set; }

		public bool IsOwnerSelectRematch { get; private set; }

		public CandidateClass CandidateClass { get; private set; }

		public CandidateCardInfo CandidateCardInfo { get; private set; }

		public Deck TwoPickSelectedDeck { get; private set; }

		public bool IsTwoPickFinishBattle { get; private set; }

		public int OpponentCardCount { get; private set; }

		public CandidateChaos CandidateChaos { get; private set; }

		public Deck TwoPickDraftEnemyChoiceDeck { get; private set; }

		/// <summary>
		/// Runs parallel to SelfDeckList: element k holds the 1-based slot number (the N of the
		/// deckN key) whose deck was stored at SelfDeckList[k]. Slots that resolve to no deck are
		/// skipped, so list positions and slot numbers can differ. ParseBanDeck uses this list to
		/// map between them.
		/// </summary>
		private List<int> _selfDeckEntryNums;

		public OpenRoomBattleGetRecoveryParamTask()
		{
			type = ApiType.Type.OpenRoomGetRecoverParam;
		}

		/// <summary>
		/// Returns the base result code unchanged. It stops early and leaves all properties at
		/// their defaults when the base parse fails or result_reason is nonzero.
		/// </summary>
		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			ResultReason = ResponseData["data"]["result_reason"].ToInt();
			// A nonzero reason still returns the success code, so callers must check ResultReason
			// themselves.
			if (ResultReason != 0)
			{
				return result;
			}
			JsonData jsonData = ResponseData["data"];
			Data.MyPageNotifications.ParseBadgeInfos(ResponseData);
			JsonData value;
			// battle_id is optional. When present, it is also written to the shared
			// Data.LastRoomBattleId.
			if (jsonData.TryGetValue("battle_id", out value))
			{
				BattleId = value.ToString();
				Data.LastRoomBattleId = BattleId;
			}
			NodeURL = jsonData["node_server_url"].ToString();
			RoomID = jsonData["room_id"].ToString();
			DisplayRoomID = jsonData["display_room_id"].ToString();
			BattleParameterInstance = BattleParameter.JsonToBattleParameter(jsonData);
			SkipSeqNumber = jsonData["seq"].ToInt();
			// The integer is cast straight to the enum with no range check.
			FirstTurnType = (RoomConnectController.FirstTurn)jsonData["turn_select"].ToInt();
			OwnerWin = jsonData["owner_win"].ToInt();
			GuestWin = jsonData["guest_win"].ToInt();
			IsEnableGuildInviteButton = jsonData["is_invitation_user"].ToBoolean();
			// Defaults to false when is_enabled_all_card is absent.
			CanUseNonPossessionCard = jsonData.GetValueOrDefault("is_enabled_all_card", false);
			if (jsonData.Keys.Contains("tournament"))
			{
				ConventionInfo = new ConventionInfo(jsonData["tournament"]);
			}
			if (jsonData.Keys.Contains("gathering"))
			{
				// GatheringInfo receives the whole data object, whereas ConventionInfo receives
				// only the tournament sub-object.
				GatheringInfo = new GatheringInfo(jsonData);
			}
			// IsOwner stays false when ownerId is absent or null.
			if (jsonData["ownerId"] != null)
			{
				int ownerId = jsonData["ownerId"].ToInt();
				IsOwner = ownerId == PlayerStaticData.UserViewerID;
			}
			// Opponent info and invite info are exclusive here: invite_info is read only when
			// oppo_info is null. IsEnableOpponentInfo is set only in this branch.
			if (jsonData["oppo_info"] != null)
			{
				IsEnableOpponentInfo = true;
				OpponentInfo = new PlayerData(jsonData["oppo_info"]);
				if (jsonData.Keys.Contains("is_rematch"))
				{
					// Only the value 1 means rematch; any other value gives false.
					IsOwnerSelectRematch = ((jsonData["is_rematch"].ToInt() == 1) ? true : false);
				}
			}
			else if (jsonData.Keys.Contains("invite_info"))
			{
				JsonData inviteInfo = jsonData["invite_info"];
				InviteData = new PlayerData(inviteInfo);
				// Same guild requires a positive guild id that equals the opponent's. For example,
				// 12 and 12 give true, while 0 and 0 give false.
				int guildId = jsonData["guild_id"].ToInt();
				int opponentGuildId = inviteInfo["oppo_guild_id"].ToInt();
				InviteData.IsSameGuild = guildId > 0 && guildId == opponentGuildId;
				InviteData.IsFriend = inviteInfo["is_friend"].ToInt() == 1;
			}
			if (jsonData.Keys.Contains("battle_result"))
			{
				JsonData battleResult = jsonData["battle_result"];
				// Result maps are built only when opponent info exists. Otherwise the win-class
				// lists and raw data stay null.
				if (OpponentInfo != null)
				{
					// Each map is filtered by the other side's viewer id: own results by the
					// opponent's id, and the opponent's results by the local id. The same ids are
					// used for ConvertResultMap and for the counts below.
					Dictionary<int, List<InitializeRoomBattle.Result>> selfResultMap = OpenRoomInitilizeRoomBattle.GetResultMapRoomRecovery(battleResult, "my_battle_result", OpponentInfo.ViewerId);
					Dictionary<int, List<InitializeRoomBattle.Result>> opponentResultMap = OpenRoomInitilizeRoomBattle.GetResultMapRoomRecovery(battleResult, "opponent_battle_result", PlayerStaticData.UserViewerID);
					SelfWinClassIdList = PlayerControllerForOwn.ConvertResultMap(selfResultMap, OpponentInfo.ViewerId);
					OpponentWinClassIdList = PlayerControllerForOwn.ConvertResultMap(opponentResultMap, PlayerStaticData.UserViewerID);
					SelfWinClassListRawData = selfResultMap;
					OpponentWinClassListRawData = opponentResultMap;
					int selfResultCount = GetResultMapCount(selfResultMap, OpponentInfo.ViewerId);
					int opponentResultCount = GetResultMapCount(opponentResultMap, PlayerStaticData.UserViewerID);
					// For example, 3 own results against 2 opponent results sets the flag to true.
					IsNeedClearOwnerWinClassHistory = selfResultCount != opponentResultCount;
				}
			}
			// Read from the top-level is_friend, separate from the is_friend inside invite_info.
			OpponentIsFriend = jsonData["is_friend"].ToInt() == 1;
			if (jsonData.TryGetValue("upgrade_treasure_box_info", out var treasureBoxInfo))
			{
				Data.TreasureBoxCp.Parse(treasureBoxInfo, ResponseData["data_headers"]);
			}
			// The mere presence of room_type_in_session replaces the room rule in the shared
			// notifications data. It is built from the whole data object.
			if (jsonData.TryGetValue("room_type_in_session", out var _))
			{
				Data.MyPageNotifications.data.RoomRule = new RoomRuleInfo(jsonData);
			}
			// Guild flags come from the whole response through the shared enter-room helper.
			BaseRoomBattleEnterRoomTask.GetGuildResponse(ResponseData, out var isSameGuild, out var opponentIsJoinGuild, out var ownIsJoinGuild);
			OpponentIsJoinGuild = opponentIsJoinGuild;
			OpponentIsSameGuildMember = isSameGuild;
			OwnIsJoingGuild = ownIsJoinGuild;
			ParseTwoPick();
			return result;
		}

		/// <summary>
		/// Returns the number of results stored under viewerId, or 0 when the map is null or lacks
		/// that id.
		/// </summary>
		private int GetResultMapCount(Dictionary<int, List<InitializeRoomBattle.Result>> resultMap, int viewerId)
		{
			if (resultMap != null && resultMap.TryGetValue(viewerId, out var value))
			{
				return value.Count;
			}
			return 0;
		}

		/// <summary>
		/// Runs only for RoomTwoPick battles. Each block is optional, and an absent key leaves its
		/// property at the default.
		/// </summary>
		private void ParseTwoPick()
		{
			JsonData jsonData = ResponseData["data"];
			if (BattleParameterInstance.BattleType != NetworkDefine.ServerBattleType.RoomTwoPick)
			{
				return;
			}
			if (jsonData.TryGetValue("class_info", out var value))
			{
				// Chaos and BackdraftChaos formats parse class_info as CandidateChaos; every other
				// format parses it as CandidateClass. Only one of the two is set.
				if (BattleParameterInstance.TwoPickFormat == TwoPickFormat.Chaos || BattleParameterInstance.TwoPickFormat == TwoPickFormat.BackdraftChaos)
				{
					CandidateChaos = new CandidateChaos(value);
				}
				else
				{
					CandidateClass = new CandidateClass(value);
				}
			}
			if (jsonData.Keys.Contains("candidate_card_list"))
			{
				CandidateCardInfo = new CandidateCardInfo(jsonData["candidate_card_list"]);
			}
			if (jsonData.Keys.Contains("deck_info"))
			{
				TwoPickSelectedDeck = new Deck(jsonData["deck_info"]);
			}
			if (jsonData.Keys.Contains("used_deck"))
			{
				// Only the value 1 marks the draft deck as finished.
				IsTwoPickFinishBattle = jsonData["used_deck"].ToInt() == 1;
			}
			if (jsonData.Keys.Contains("opponent_card_count"))
			{
				OpponentCardCount = jsonData["opponent_card_count"].ToInt();
			}
			if (jsonData.Keys.Contains("self_deck_info"))
			{
				Deck deck = new Deck(jsonData["self_deck_info"]);
				// A deck with no card ids is ignored, so TwoPickDraftEnemyChoiceDeck stays null
				// rather than holding an empty deck.
				if (deck.cardIds.Length != 0)
				{
					TwoPickDraftEnemyChoiceDeck = deck;
				}
			}
		}

		private static Dictionary<int, DeckData> ParseDeckList(JsonData json, Format format)
		{
			Dictionary<int, DeckData> dictionary = new Dictionary<int, DeckData>();
			for (int i = 0; i < json.Count; i++)
			{
				JsonData data = json[i];
				DeckData deckData = new DeckData(format, DeckAttributeType.Invalid);
				deckData.Initialize(data);
				dictionary.Add(deckData.GetDeckID(), deckData);
			}
			return dictionary;
		}

		/// <summary>
		/// Must run after Parse, since it needs BattleParameterInstance.DeckFormat. Own slots are
		/// resolved by deck number against the local deck groups. Opponent decks are built from
		/// summary fields only. When selfDeck is absent, the method returns before reading opponent
		/// decks or ban info.
		/// </summary>
		public void ParseDeckList(DeckGroupListData deckGroupListData)
		{
			JsonData jsonData = ResponseData["data"];
			if (!jsonData.Keys.Contains("selfDeck"))
			{
				return;
			}
			JsonData selfDeck = jsonData["selfDeck"];
			if (selfDeck != null && selfDeck.Count > 0)
			{
				SelfDeckList = new List<DeckData>();
				_selfDeckEntryNums = new List<int>();
				// Slots are read as deck1, deck2, and so on, up to the entry count of selfDeck.
				for (int i = 0; i < selfDeck.Count; i++)
				{
					string deckKey = "deck" + (i + 1).ToString();
					int deckNo = selfDeck[deckKey]["deck_no"].ToInt();
					// Lookup order is CustomDeck, TrialDeck, DefaultDeck, SampleDeck; the first
					// non-null match is added.
					if (deckGroupListData.GetDeckByAttribute(DeckAttributeType.CustomDeck, deckNo, BattleParameterInstance.DeckFormat) != null)
					{
						SelfDeckList.Add(deckGroupListData.GetDeckByAttribute(DeckAttributeType.CustomDeck, deckNo, BattleParameterInstance.DeckFormat));
					}
					else if (deckGroupListData.GetDeckByAttribute(DeckAttributeType.TrialDeck, deckNo, BattleParameterInstance.DeckFormat) != null)
					{
						SelfDeckList.Add(deckGroupListData.GetDeckByAttribute(DeckAttributeType.TrialDeck, deckNo, BattleParameterInstance.DeckFormat));
					}
					else if (deckGroupListData.GetDeckByAttribute(DeckAttributeType.DefaultDeck, deckNo, BattleParameterInstance.DeckFormat) != null)
					{
						SelfDeckList.Add(deckGroupListData.GetDeckByAttribute(DeckAttributeType.DefaultDeck, deckNo, BattleParameterInstance.DeckFormat));
					}
					else if (deckGroupListData.GetDeckByAttribute(DeckAttributeType.SampleDeck, deckNo, BattleParameterInstance.DeckFormat) != null)
					{
						SelfDeckList.Add(deckGroupListData.GetDeckByAttribute(DeckAttributeType.SampleDeck, deckNo, BattleParameterInstance.DeckFormat));
					}
					else
					{
						// An unmatched deck number only logs an error and adds nothing for this
						// slot.
						Debug.LogError("未知のデッキ：" + deckNo);
					}
					// The slot number is recorded only when this pass added a deck, which keeps
					// both lists aligned. For example, slots 1, 2 and 3 with slot 2 unresolved
					// give two decks and entry numbers [1, 3].
					if (SelfDeckList.Count > _selfDeckEntryNums.Count)
					{
						_selfDeckEntryNums.Add(i + 1);
					}
				}
			}
			if (jsonData.Keys.Contains("oppoDeckList"))
			{
				JsonData oppoDeckList = jsonData["oppoDeckList"];
				if (oppoDeckList != null && oppoDeckList.Count > 0)
				{
					OpponentDeckList = new List<DeckData>();
					for (int j = 0; j < oppoDeckList.Count; j++)
					{
						string key = "deck" + (j + 1).ToString();
						JsonData oppoDeck = oppoDeckList[key];
						int classId = oppoDeck["class_id"].ToInt();
						long sleeveId = oppoDeck["sleeve_id"].ToLong();
						int skinId = oppoDeck["leader_skin_id"].ToInt();
						DeckData deckData = new DeckData(BattleParameterInstance.DeckFormat, DeckAttributeType.Invalid);
						deckData.SetDeckSleeveID(sleeveId);
						deckData.SetDeckClassID(classId);
						deckData.SetSkinId(skinId);
						// Deck id is the 1-based slot, so slot n sits at OpponentDeckList[n-1].
						deckData.SetDeckID(j + 1);
						if (oppoDeck.TryGetValue("sub_class_id", out var subClassId))
						{
							deckData.SetDeckSubClassID(subClassId.ToInt());
						}
						if (oppoDeck.TryGetValue("rotation_id", out var rotationId))
						{
							deckData.MyRotationId = rotationId.ToString();
						}
						// Without card_id_array, the deck carries only class, sub-class, rotation,
						// sleeve and skin.
						if (oppoDeck.Keys.Contains("card_id_array"))
						{
							deckData.ParseCardIdList(oppoDeck);
						}
						OpponentDeckList.Add(deckData);
					}
				}
			}
			ParseBanDeck();
		}

		/// <summary>
		/// ban_deck names one of the opponent's decks by 1-based entry_num, which is used directly
		/// as an index. oppo_ban_deck names one of the player's own slots and is mapped through
		/// _selfDeckEntryNums. For example, entry 3 with entry numbers [1, 3] gives
		/// SelfDeckList[1]. An unknown own slot gives null.
		/// </summary>
		private void ParseBanDeck()
		{
			JsonData jsonData = ResponseData["data"];
			if (jsonData.TryGetValue("ban_deck", out var banDeck))
			{
				int entryNum = banDeck["entry_num"].ToInt();
				OpponentBanDeck = OpponentDeckList[entryNum - 1];
			}
			if (jsonData.TryGetValue("oppo_ban_deck", out var oppoBanDeck))
			{
				int oppoEntryNum = oppoBanDeck["entry_num"].ToInt();
				int index = _selfDeckEntryNums.IndexOf(oppoEntryNum);
				SelfBanDeck = (index >= 0) ? SelfDeckList[index] : null;
			}
		}
	}
}
