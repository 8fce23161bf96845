using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.UIFriend
{
	/// <summary>
	/// The friend screen: a list of players for the chosen category (friends, requests sent,
	/// requests received, players met in battle, search), one FriendData row each. The list of a
	/// category is fetched from the server once and kept until a row's action marks it stale.
	/// </summary>
	public class Friend : UIBase
	{
		//! The order of the category buttons of FriendCategoryMenu.
		public enum CATEGORY
		{
			FRIEND,
			APPLY_OUT,
			APPLY_RECEIVED,
			BATTLE_PLAYER,
			SEARCH,
		}

		/// <summary>A label of a row prefab and the system text it shows.</summary>
		[Serializable]
		public class LabelInfo
		{
			public UILabel Label;
			public string TextId;
		}

		/// <summary>One player of a list, as the rows and the profile dialog show it (a value: the room fills a default one).</summary>
		public struct PlayerData
		{
			public PlayerData() { }

			public int ViewerId;
			public string Name = string.Empty;
			public string Country = string.Empty;
			public int Rank;
			public long EmblemId;
			public int DegreeId;
			public int MissionType;
			public int ApplyId;
			public DateTime ApplyTime;
			public DateTime ApplyReceivedTime;
			public string BattleTime = string.Empty;
			public BattleParameter BattleParameter;
			public bool isFriend;
			public bool isFriendApply;
			public bool isFriendApplyRecived;
			public bool IsSameGuildMember;

			public void Copy(UserFriend user)
			{
				if (user == null)
				{
					return;
				}
				ViewerId = user.viewerId;
				Name = user.name ?? string.Empty;
				Country = user.countryCode ?? string.Empty;
				Rank = user.rank;
				EmblemId = user.emblemId;
				DegreeId = user.degreeId;
				isFriend = user.IsFriend;
				IsSameGuildMember = user.IsSameGuildMember;
			}
		}

		[SerializeField]
		private FriendCategoryMenu _categoryMenu;

		[SerializeField]
		private FriendData _friendDataOriginal;

		[SerializeField]
		private UIScrollView _scrollView;

		[SerializeField]
		private UIGrid _grid;

		[SerializeField]
		private GameObject _dialogSetObject;

		[SerializeField]
		private GameObject _searchObject;

		[SerializeField]
		private UIButton _btnSearch;

		[SerializeField]
		private UILabel _emptyLabel;

		[SerializeField]
		private UILabel _missionPeriodLabel;

		public CATEGORY ChoiceCategory = CATEGORY.FRIEND;

		public List<PlayerData> PlayerList = new List<PlayerData>();

		private readonly HashSet<CATEGORY> _fetchedCategories = new HashSet<CATEGORY>();
		private readonly List<FriendData> _rows = new List<FriendData>();
		private readonly List<string> _loadList = new List<string>();
		private DialogBase _dialog;

		//! Requests received and not answered yet: the received list once this visit fetched it, else the home's count.
		public int WaitApplyNumber
		{
			get
			{
				ReceiveFriendApplyInfo info = Data.ReceiveFriendApplyInfo;
				return (info == null || info.data == null || info.data.applyList == null || !isGetServerData(CATEGORY.APPLY_RECEIVED)) ? Data.MyPageNotifications.data.ReceiveFriendApplyCount : info.data.applyList.Count;
			}
		}

		//! How many friends the player may have.
		public int FriendMax
		{
			get
			{
				FriendInfo info = Data.FriendInfo;
				return (info == null || info.data == null) ? 0 : info.data.friendMaxCount;
			}
		}

		public override void onFirstStart()
		{
			// The footer shows on the friend screen (its tab is Other's), the way home from it.
			IsShowFooterMenu = true;
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.MyPageMenuIndex = 6;
			UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("OtherFriend_0001"), UIManager.ViewScene.MyPage, false, param, false);
			base.onFirstStart();
		}

		protected override void onOpen()
		{
			base.onOpen();
			_fetchedCategories.Clear();
			// The row template (its FriendClass this screen) stays hidden; the rows are its copies.
			_friendDataOriginal.gameObject.SetActive(false);
			// The friends and their limit (Data.FriendInfo), which accepting a request checks, come with the screen, whichever tab it opens on.
			FriendInfoTask task = new FriendInfoTask();
			task.SetParameter();
			StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
			{
				_fetchedCategories.Add(CATEGORY.FRIEND);
				if (_categoryMenu != null)
				{
					_categoryMenu.ConnectButtons();
					_categoryMenu.FriendCategoryMenuInit();
				}
				UIManager.GetInstance().OnReadyViewScene();
			}));
		}

		//! True when the category's list came from the server and is still current.
		public bool isGetServerData(CATEGORY category)
		{
			return _fetchedCategories.Contains(category);
		}

		//! Marks the category's list stale: it is fetched again when next chosen.
		public void SetGetServerData(CATEGORY category)
		{
			_fetchedCategories.Remove(category);
		}

		public void SetFriendPlayerList(NetworkTask.ResultCode resultCode)
		{
			List<PlayerData> list = new List<PlayerData>();
			if (Data.FriendInfo != null && Data.FriendInfo.data != null)
			{
				foreach (UserFriend user in Data.FriendInfo.data.friendList)
				{
					PlayerData player = new PlayerData();
					player.Copy(user);
					player.isFriend = true;
					list.Add(player);
				}
			}
			ShowList(CATEGORY.FRIEND, list);
		}

		public void SetApplyPlayerList()
		{
			ShowList(CATEGORY.APPLY_OUT, FromApplies(Data.SendFriendApplyInfo == null || Data.SendFriendApplyInfo.data == null ? null : Data.SendFriendApplyInfo.data.applyList, false));
		}

		public void SetApplyRecivedPlayerList()
		{
			ShowList(CATEGORY.APPLY_RECEIVED, FromApplies(Data.ReceiveFriendApplyInfo == null || Data.ReceiveFriendApplyInfo.data == null ? null : Data.ReceiveFriendApplyInfo.data.applyList, true));
			CategoryMenuUpdate();
		}

		public void SetBattlePlayerList(NetworkTask.ResultCode resultCode)
		{
			List<PlayerData> list = new List<PlayerData>();
			if (Data.PlayedTogetherInfo != null)
			{
				foreach (PlayedTogetherHistory history in Data.PlayedTogetherInfo.HistoryList)
				{
					PlayerData player = new PlayerData();
					player.ViewerId = history.ViewerId;
					player.Name = history.Name ?? string.Empty;
					player.Country = history.CountryCode ?? string.Empty;
					player.Rank = history.Rank;
					player.EmblemId = history.EmblemId;
					player.DegreeId = history.DegreeId;
					player.ApplyId = history.ApplyId;
					player.BattleTime = history.PlayedTime.ToString("yyyy-MM-dd HH:mm:ss");
					player.BattleParameter = history.BattleParameter;
					player.isFriend = history.FriendStatus == PlayedTogetherHistory.FRIEND_STATUS_IS_FRIEND;
					player.isFriendApply = history.FriendStatus == PlayedTogetherHistory.FRIEND_STATUS_IS_SEND;
					player.isFriendApplyRecived = history.FriendStatus == PlayedTogetherHistory.FRIEND_STATUS_IS_RECEIVED;
					list.Add(player);
				}
			}
			ShowList(CATEGORY.BATTLE_PLAYER, list);
		}

		//! The search category shows the search form instead of a list.
		public void SearchObjectUpdate()
		{
			ClearRows();
			PlayerList = new List<PlayerData>();
			if (_searchObject != null)
			{
				_searchObject.SetActive(ChoiceCategory == CATEGORY.SEARCH);
			}
			_btnSearch.gameObject.SetActive(ChoiceCategory == CATEGORY.SEARCH);
			if (_emptyLabel != null)
			{
				_emptyLabel.text = string.Empty;
			}
		}

		//! The search form's button: asks for a player ID, finds the player and offers to apply.
		public void OnBtnSearch()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			DialogInputViewerId.Create(Data.SystemText.Get("OtherFriend_0006"), Data.SystemText.Get("OtherFriend_0028"), viewerId =>
			{
				FriendUserSearchTask task = new FriendUserSearchTask();
				task.SetParameter(viewerId);
				StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
				{
					if (Data.SearchUserInfo.data.user == null)
					{
						return;
					}
					PlayerData player = new PlayerData();
					player.Copy(Data.SearchUserInfo.data.user);
					PlayerDialog(player, null, () => ApplyTo(player), "OtherFriend_0031", "Common_0005", "OtherFriend_0032", "OtherFriend_0019");
				}));
			});
		}

		private void ApplyTo(PlayerData player)
		{
			FriendApplySendTask task = new FriendApplySendTask();
			task.SetParameter(player.ViewerId);
			StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
			{
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
				dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_012_Title"));
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				dialog.SetText(Data.SystemText.Get("OtherFriend_0049"));
				SetGetServerData(CATEGORY.APPLY_OUT);
			}));
		}

		//! Shows the period of the friend mission, or nothing when none runs.
		public void SetMissionPeriod(MissionSchedule schedule)
		{
			if (_missionPeriodLabel == null)
			{
				return;
			}
			_missionPeriodLabel.text = schedule == null ? string.Empty
				: schedule.BeginTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm") + " - " + schedule.EndTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm");
		}

		//! Refreshes the badge and button colours after a list changed.
		public void CategoryMenuUpdate()
		{
			// A list that lost a player (a request answered) is shown again without that player's row.
			if (_friendDataOriginal != null && ChoiceCategory != CATEGORY.SEARCH && _rows.Count != PlayerList.Count)
			{
				ShowList(ChoiceCategory, PlayerList);
				return;
			}
			if (_categoryMenu != null)
			{
				_categoryMenu.WaitApplyNumberUpdate();
				_categoryMenu.SetButtonColor();
			}
			if (_emptyLabel != null)
			{
				_emptyLabel.gameObject.SetActive(PlayerList.Count == 0 && ChoiceCategory != CATEGORY.SEARCH);
			}
		}

		/// <summary>
		/// The profile dialog of a player: the right (blue) button runs rightButtonCallBack, the
		/// left one leftButtonCallBack.
		/// </summary>
		public void PlayerDialog(PlayerData playerData, Action leftButtonCallBack, Action rightButtonCallBack, string titleId, string leftButtonId, string rightButtonId, string textId)
		{
			_dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			_dialog.SetTitleLabel(Data.SystemText.Get(titleId));
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
			_dialog.SetButtonText(Data.SystemText.Get(rightButtonId), Data.SystemText.Get(leftButtonId));
			_dialog.onPushButton1 = rightButtonCallBack;
			_dialog.onPushButton2 = leftButtonCallBack;
			if (_dialogSetObject == null)
			{
				return;
			}
			GameObject obj = Instantiate<GameObject>(_dialogSetObject);
			_dialog.SetObj(obj);
			LoadPlayerAssets(playerData);
			FriendDataDialog dialogData = obj.GetComponent<FriendDataDialog>();
			if (dialogData != null)
			{
				dialogData.SetPlayerData(_loadList, playerData, textId);
			}
		}

		private static List<PlayerData> FromApplies(List<FriendApply> applies, bool isReceived)
		{
			List<PlayerData> list = new List<PlayerData>();
			if (applies == null)
			{
				return list;
			}
			foreach (FriendApply apply in applies)
			{
				PlayerData player = new PlayerData();
				player.ViewerId = apply.viewerId;
				player.Name = apply.name ?? string.Empty;
				player.Country = apply.countryCode ?? string.Empty;
				player.Rank = apply.rank;
				player.EmblemId = apply.emblemId;
				player.DegreeId = apply.degreeId;
				player.ApplyId = (int)apply.id;
				player.MissionType = apply.MissionType;
				if (isReceived)
				{
					player.ApplyReceivedTime = apply.applyedTime;
				}
				else
				{
					player.ApplyTime = apply.applyedTime;
					player.isFriendApply = true;
				}
				list.Add(player);
			}
			return list;
		}

		private void ShowList(CATEGORY category, List<PlayerData> list)
		{
			_fetchedCategories.Add(category);
			if (ChoiceCategory != category)
			{
				return;
			}
			PlayerList = list;
			if (_searchObject != null)
			{
				_searchObject.SetActive(false);
			}
			_btnSearch.gameObject.SetActive(false);
			ClearRows();
			foreach (PlayerData player in PlayerList)
			{
				LoadPlayerAssets(player);
				if (_friendDataOriginal == null)
				{
					continue;
				}
				FriendData row = Instantiate<FriendData>(_friendDataOriginal);
				row.transform.parent = _grid != null ? _grid.transform : transform;
				row.gameObject.SetActive(true);
				row.SetPlayerData(player, _loadList);
				_rows.Add(row);
			}
			if (_grid != null)
			{
				_grid.Reposition();
				_scrollView.ResetPosition();
			}
			CategoryMenuUpdate();
		}

		private void ClearRows()
		{
			foreach (FriendData row in _rows)
			{
				if (row != null)
				{
					// Out of the grid at once (Destroy ends it after the frame): the new rows are laid from the grid's first cell.
					row.transform.parent = null;
					Destroy(row.gameObject);
				}
			}
			_rows.Clear();
		}

		//! Loads the emblem, degree, rank and country images of a player; the rows wait for them in _loadList.
		private void LoadPlayerAssets(PlayerData player)
		{
			ResourcesManager resources = Toolbox.ResourcesManager;
			if (resources == null)
			{
				return;
			}
			List<string> paths = new List<string>();
			paths.Add(resources.GetAssetTypePath(player.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, false));
			paths.AddRange(DegreeHelper.GetDegreeResourceList(player.DegreeId, DegreeHelper.DegreeType.SMALL, false));
			paths.Add(resources.GetAssetTypePath(player.Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, false));
			if (!string.IsNullOrEmpty(player.Country))
			{
				paths.Add(resources.GetAssetTypePath(player.Country, ResourcesManager.AssetLoadPathType.Country_S, false));
			}
			StartCoroutine(resources.LoadAssetGroupAsync(paths, () => _loadList.AddRange(paths), true));
		}
	}
}
