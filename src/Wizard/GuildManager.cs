using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The guild screen (ViewScene.Guild) and its state shared by its category pages: the player's
	/// guild as guild/info last told it, and the pages (one a category, in the order of eCATEGORY),
	/// one open at a time. A page is a copy of its template made when it is chosen (a page destroys
	/// itself when closed). A player in no guild sees the part that makes one.
	/// </summary>
	public class GuildManager : UIBase
	{
		public enum eCATEGORY
		{
			GUILD_INFO,
			CHAT,
			INVITE,
		}

		[SerializeField]
		private GuildInfomation _guildInfomation;

		[SerializeField]
		private GuildChat _guildChat;

		[SerializeField]
		private GuildInvite _guildInvite;

		//! The tab of each category, in the order of eCATEGORY.
		[SerializeField]
		private UIButton _btnGuildInfo;

		[SerializeField]
		private UIButton _btnChat;

		[SerializeField]
		private UIButton _btnInvite;

		//! Shown while the player is in no guild: the button that makes one.
		[SerializeField]
		private UIButton _btnCreateGuild;

		//! Shown while the player is in no guild: a row for each guild that invited the player, which joins it.
		[SerializeField]
		private GuildListPlate _guildListPlate;

		private readonly System.Collections.Generic.List<GameObject> _invitedRows = new System.Collections.Generic.List<GameObject>();

		private GuildCategoryBase _openCategory;
		private eCATEGORY _openIndex;

		public GuildInfo GuildInfo { get; private set; } = new GuildInfo(null);

		public GuildCategoryBase OpenedCategory
		{
			get { return _openCategory; }
		}

		private GuildCategoryBase[] Categories
		{
			get { return new GuildCategoryBase[] { _guildInfomation, _guildChat, _guildInvite }; }
		}

		private UIButton[] Tabs
		{
			get { return new UIButton[] { _btnGuildInfo, _btnChat, _btnInvite }; }
		}

		public override void onFirstStart()
		{
			IsShowFooterMenu = true;
			_guildListPlate.gameObject.SetActive(false);
			foreach (GuildCategoryBase template in Categories)
			{
				template.gameObject.SetActive(false);
			}
			UIButton[] tabs = Tabs;
			for (int i = 0; i < tabs.Length; i++)
			{
				eCATEGORY category = (eCATEGORY)i;
				tabs[i].onClick.Add(new EventDelegate(() => UpdateCategoryMenu(category)));
			}
			_btnCreateGuild.onClick.Add(new EventDelegate(() => GuildSettingDialog.Create_GuildCreate(RefreshGuildInfo)));
			UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Guild_0001"), UIManager.ViewScene.MyPage);
			base.onFirstStart();
		}

		protected override void onOpen()
		{
			base.onOpen();
			ShowGuild(null, () => UIManager.GetInstance().OnReadyViewScene());
		}

		protected override void onClose()
		{
			CloseOpenCategory();
			base.onClose();
		}

		//! The category's page is shown again from the guild as it is now (the open one is closed first).
		public void UpdateCategoryMenu(eCATEGORY category)
		{
			OpenCategory(category, null);
		}

		//! Asks guild/info again (the guild may be gone), then shows the open page again, or the part for no guild.
		public void RefreshGuildInfo()
		{
			ShowGuild(_openCategory != null ? (eCATEGORY?)_openIndex : null, null);
		}

		//! Asks guild/info again; onFinish runs once the answer is in GuildInfo.
		public void UpdateGuildInfo(Action onFinish)
		{
			var task = new GuildInfoTask();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, code =>
			{
				GuildInfo = task.GuildInfo;
				onFinish.Call();
			}));
		}

		private void ShowGuild(eCATEGORY? category, Action onShown)
		{
			UpdateGuildInfo(() =>
			{
				bool isJoined = GuildInfo.GuildStatus == GuildInfo.eGUILD_STATUS.JOINING;
				_invitedRows.ForEach(Destroy);
				_invitedRows.Clear();
				_btnCreateGuild.gameObject.SetActive(!isJoined);
				foreach (UIButton tab in Tabs)
				{
					tab.gameObject.SetActive(isJoined);
				}
				if (isJoined)
				{
					OpenCategory(category ?? eCATEGORY.GUILD_INFO, onShown);
					return;
				}
				CloseOpenCategory();
				ShowInvitedGuilds(onShown);
			});
		}

		private void ShowInvitedGuilds(Action onShown)
		{
			var task = new GuildInvitedListTask();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, code =>
			{
				foreach (GuildDetailInfo guild in task.GuildList)
				{
					GuildListPlate plate = NGUITools.AddChild(_guildListPlate.transform.parent.gameObject, _guildListPlate.gameObject).GetComponent<GuildListPlate>();
					plate.gameObject.SetActive(true);
					plate.transform.localPosition = _guildListPlate.transform.localPosition + new Vector3(0f, -120f * _invitedRows.Count, 0f);
					plate.SetLayout(GuildListPlate.PlateLayout.ONE_BUTTON);
					plate.SetGuildInfoText(guild, GuildInfo.Common);
					plate.SetRightButton(Data.SystemText.Get("Guild_Find_List_0024"), () =>
						NGUITools.AddChild(gameObject).AddComponent<GuildJoinDialog>().Create(guild, true, guild.GuildName, guild.Description, Data.SystemText.Get("Guild_Find_List_0024"), RefreshGuildInfo));
					_invitedRows.Add(plate.gameObject);
				}
				onShown.Call();
			}));
		}

		private void OpenCategory(eCATEGORY category, Action onOpened)
		{
			CloseOpenCategory();
			GuildCategoryBase template = Categories[(int)category];
			GameObject page = NGUITools.AddChild(template.transform.parent.gameObject, template.gameObject);
			page.SetActive(true);
			_openCategory = page.GetComponent<GuildCategoryBase>();
			_openIndex = category;
			_openCategory.OpenCategory(onOpened);
		}

		private void CloseOpenCategory()
		{
			if (_openCategory == null)
			{
				return;
			}
			GuildCategoryBase closing = _openCategory;
			_openCategory = null;
			closing.ReadyCloseCategory();
			closing.CloseCategory();
			// The chat page leaves its object; the others destroy theirs already.
			Destroy(closing.gameObject);
		}
	}
}
