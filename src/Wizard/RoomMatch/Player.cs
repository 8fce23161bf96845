using System;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// One seat of a room (the owner's or the visitor's): who sits there, the deck or decks chosen,
	/// the ready state and the results of a multi-deck series. The room's controllers fill it from
	/// the APIs and the realtime server and raise the room's events through EventHolder.
	/// A seat whose ViewerId is 0 is empty.
	/// </summary>
	public class Player
	{
		public enum eBanDeckStatus
		{
			None,
			Select,
			DecideBoth,
		}

		public RoomEventHolder EventHolder = new RoomEventHolder();

		public virtual bool IsOwner
		{
			get { return false; }
		}

		public bool IsValid
		{
			get { return ViewerId != 0; }
		}

		public int ViewerId { get; set; }
		public string Name { get; set; } = "";
		public long Emblem { get; set; }
		public int Degree { get; set; }
		public string Country { get; set; } = "";
		public int Rank { get; set; }
		public int HighFormatRank { get; set; }
		public int BattlePoint { get; set; }
		public bool IsOfficialUser { get; set; }
		//! The chaos (class skin) the seat plays with, and whether it overrides the leader skin.
		public int ChaosId { get; set; }
		public bool IsChaosSkinOverride { get; set; }
		public bool IsFriend { get; set; }
		public bool IsSameGuildMember { get; set; }
		public bool IsJoinGuild { get; set; }
		//! The seat is held for a friend who was invited and has not come in yet.
		public bool IsFriendInviting { get; set; }

		public bool IsReady { get; private set; }
		//! Ready was sent and its answer is awaited.
		public bool IsReadySend { get; set; }
		public bool IsDeckSelectOpen { get; set; }
		public int LastEmoteId { get; set; } = -1;

		//! Applied to a deck as it is selected (a two-pick deck gets its name, skin and sleeve); gives the deck kept.
		public Func<DeckData, DeckData> SelectedDeckCustomize;
		private DeckData _selectedDeck;
		public DeckData SelectedDeck
		{
			get { return _selectedDeck; }
			set
			{
				if (value != null && SelectedDeckCustomize != null)
				{
					value = SelectedDeckCustomize(value);
				}
				_selectedDeck = value;
			}
		}

		public virtual DeckData Deck
		{
			get { return SelectedDeck; }
		}

		public int SelectedClassId { get; set; }

		// Multi deck: the decks brought, the one banned, and the classes that already won.
		public List<DeckData> DeckList { get; set; }
		public int DeckCreateNumber { get; set; }
		public bool IsDeckListSendFinish { get; set; }
		public DeckData BanDeck { get; set; }
		public eBanDeckStatus BanDeckStatus { get; set; }
		public List<int> MultiDeckWinClassList { get; set; } = new List<int>();
		public Dictionary<int, List<InitializeRoomBattle.Result>> MultiDeckBattleHistory { get; set; } = new Dictionary<int, List<InitializeRoomBattle.Result>>();
		public int WinCount { get; set; }
		public bool IsOwnerRematchSelected { get; set; }
		public bool NeedRoomRecoverHistoryClear { get; set; }

		// Two pick in a room.
		public bool IsTwoPickDeckCreateEnable { get; set; }
		public int[] CandiateClassIds { get; set; }
		public List<CandidateCard> CandidateCard { get; set; }

		public Action OnStartBattle;

		public bool MultiDeckWinClassExist
		{
			get { return MultiDeckWinClassList != null && MultiDeckWinClassList.Count > 0; }
		}

		public virtual void SelectDeck(DeckData deck)
		{
			SelectedDeck = deck;
			EventHolder.OnSelectDeck.Call();
		}

		public void Ready()
		{
			IsReady = true;
			EventHolder.OnReady.Call();
		}

		public void CancelReady()
		{
			IsReady = false;
			IsReadySend = false;
			EventHolder.OnCancelReady.Call();
		}

		//! Both seats are ready: the battle is about to be set up.
		public void ReadyRoom()
		{
			EventHolder.OnRoomReady.Call();
		}

		public void StartBattle()
		{
			OnStartBattle.Call();
		}

		public void EnterRoom()
		{
			EventHolder.OnEnterRoom.Call();
		}

		/// <summary>
		/// Someone took this seat: reads who from the realtime server's entry message, then enters.
		/// </summary>
		public void OnEnter(Dictionary<string, object> received)
		{
			ViewerId = Int(received, "viewerId", ViewerId);
			Name = Str(received, "userName", Name);
			long emblem;
			Emblem = received != null && received.ContainsKey("emblemId") && received["emblemId"] != null && long.TryParse(received["emblemId"].ToString(), out emblem) ? emblem : Emblem;
			Degree = Int(received, "degreeId", Degree);
			Country = Str(received, "countryCode", Country);
			Rank = Int(received, "rank", Rank);
			HighFormatRank = Int(received, "maxRank", HighFormatRank);
			BattlePoint = Int(received, "battlePoint", BattlePoint);
			IsOfficialUser = Int(received, "isOfficial", IsOfficialUser ? 1 : 0) == 1;
			IsFriend = Int(received, "isFriend", IsFriend ? 1 : 0) == 1;
			IsFriendInviting = false;
			EnterRoom();
		}

		//! Leaves the seat: it is empty again.
		public void ExitRoom()
		{
			ViewerId = 0;
			IsReady = false;
			IsReadySend = false;
			SelectedDeck = null;
			EventHolder.OnExitRoom.Call();
		}

		//! The other seat was left: this one is no longer ready and its series starts over.
		public void OnLeaveEnemy()
		{
			IsReady = false;
			IsReadySend = false;
			IsOwnerRematchSelected = false;
			WinCount = 0;
			ClearWinClassList();
		}

		public void ClearDeckListAndWin()
		{
			DeckList = null;
			BanDeck = null;
			BanDeckStatus = eBanDeckStatus.None;
			IsDeckListSendFinish = false;
			ClearWinClassList();
		}

		//! The two-pick decks of a series are built again for a rematch.
		public void ClearTwoPickMultiDeckList()
		{
			IsTwoPickDeckCreateEnable = true;
			CandiateClassIds = null;
			CandidateCard = new List<CandidateCard>();
			SelectedClassId = 0;
			DeckCreateNumber = 0;
		}

		public void ClearWinClassList()
		{
			MultiDeckWinClassList = new List<int>();
			MultiDeckBattleHistory = new Dictionary<int, List<InitializeRoomBattle.Result>>();
		}

		public void ClearRematchOwner()
		{
			IsOwnerRematchSelected = false;
			IsReady = false;
			IsReadySend = false;
		}

		public void ClearRematchGuest()
		{
			IsReady = false;
			IsReadySend = false;
			BanDeck = null;
			BanDeckStatus = eBanDeckStatus.None;
		}

		//! Won with as many classes as the series plays decks.
		public bool IsMultiDeckWinner(RoomConnectController controller)
		{
			return MultiDeckWinClassList != null && MultiDeckWinClassList.Count >= controller.BattleUseDeckCount;
		}

		//! How many results this seat's history holds against the given viewer.
		public int GetMultiDeckHistoryCount(int viewerId)
		{
			List<InitializeRoomBattle.Result> results;
			if (MultiDeckBattleHistory == null || !MultiDeckBattleHistory.TryGetValue(viewerId, out results) || results == null)
			{
				return 0;
			}
			return results.Count;
		}

		private static int Int(Dictionary<string, object> received, string key, int fallback)
		{
			object value;
			int result;
			if (received == null || !received.TryGetValue(key, out value) || value == null)
			{
				return fallback;
			}
			if (value is bool)
			{
				return (bool)value ? 1 : 0;
			}
			return int.TryParse(value.ToString(), out result) ? result : fallback;
		}

		private static string Str(Dictionary<string, object> received, string key, string fallback)
		{
			object value;
			if (received == null || !received.TryGetValue(key, out value) || value == null)
			{
				return fallback;
			}
			return value.ToString();
		}
	}
}
