/*
 * Supplies the gathering-specific chat configuration. That covers the log plate prefab, the
 * player-prefs key for the latest read message, the scene to return to after a replay, and an API
 * settings object that maps every chat call to a gathering endpoint. It also exposes the
 * room-match and auto-join UIs so they can reach each other, and it holds the current gathering
 * info. The join-button callbacks read that info when they are invoked, so SetGatheringInfo must
 * run before they fire.
 */
using UnityEngine;
using Wizard.RoomMatch;
using Wizard.RoomMatch.Handler;

namespace Wizard
{
	/// <summary>
	/// ギャザリングのチャット設定
	/// </summary>
	public class GatheringChatSettings : MonoBehaviour, IChatSettings
	{
		[SerializeField]
		private ChatLogPlate _prefabChatLogPlate;
		[SerializeField]
		private GatheringChatSendRoomMatchUI _sendRoomMatchUI;
		public GatheringChatSendRoomMatchUI SendRoomMatchUI { get { return _sendRoomMatchUI; } }
		[SerializeField]
		private GatheringChatAutoJoinRoomMatch _autoJoinRoomMatchUI;
		public GatheringChatAutoJoinRoomMatch AutoJoinRoomMatchUI { get { return _autoJoinRoomMatchUI; } }

		/* ----- IChatSettings ----- */

		public IChatApiSettings ApiSettings { get; private set; }

		public System.Collections.Generic.KeyValuePair<string, int> PlayerPrefsKeyLatestReadChatMessageId
		{
			get	{ return PlayerPrefsWrapper.READ_LATEST_GATHERING_CHAT_MESSAGE_ID; }
		}

		public ChatLogPlate PrefabChatLogPlate
		{
			get { return _prefabChatLogPlate; }
		}

		public UIManager.ViewScene ReplayBackScene
		{
			get { return UIManager.ViewScene.Gathering; }
		}
		public UIManager.ChangeViewSceneParam ReplayBackSceneParam
		{
			// Each read returns a new parameter object asking for the footer menu texture to be
			// updated.
			get { return new UIManager.ChangeViewSceneParam() { IsUpdateFooterMenuTexture = true }; }
		}

		/// <summary>
		/// Assigned in the constructor, so ApiSettings is non-null from creation.
		/// </summary>
		public GatheringChatSettings()
		{
			// APIの設定。専用の物に切り替える。
			ApiSettings = new GatheringChatApiSettings();
		}

		public GatheringInfo GatheringInfo { get; private set; }
		public GatheringEntrySetting EntrySetting { get; private set; }
		/// <summary>
		/// Stores the info that the join callbacks below read; call it before those callbacks run.
		/// </summary>
		public void SetGatheringInfo(GatheringInfo info, GatheringEntrySetting entrySetting)
		{
			GatheringInfo = info;
			EntrySetting = entrySetting;
		}

		public System.Action<GameObject> OnSetChatLogRoomInfoViewJoinButton
		{
			get
			{
				// Each get returns a new delegate, which reads GatheringInfo when it is invoked
				// rather than when it is fetched.
				return (joinVisitorBtn) =>
				{
					var isActive = true;
					// The visitor join button is hidden only for an owner whose rule forbids owner
					// entry; for example, an owner with IsOwnerEntryBattle false sees no button,
					// while a member always does.
					if (GatheringInfo.Role == GatheringRule.eRole.OWNER && !GatheringInfo.Rule.IsOwnerEntryBattle)
					{
						isActive = false;
					}

					joinVisitorBtn.gameObject.SetActive(isActive);
				};
			}
		}

		public System.Action<string> OnClickBtnJoinRoomVisitor
		{
			get
			{
				return (roomId) =>
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					// Visitor and watcher joins differ only in position mode, and neither passes a
					// battle id.
					var param = new RoomConnectController.InitializeParameter(RoomConnectController.PositionMode.VISITOR, GatheringInfo.Rule.BattleParameterInstance, roomId);
					param.IsGathering = true;
					UIManager.GetInstance().StartCoroutine(GatheringUtility.JoinRoom(param));
				};
			}
		}

		public System.Action<string> OnClickBtnJoinRoomWatcher
		{
			get
			{
				return (roomId) =>
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					var param = new RoomConnectController.InitializeParameter(RoomConnectController.PositionMode.WATCHER, GatheringInfo.Rule.BattleParameterInstance, roomId);
					param.IsGathering = true;
					UIManager.GetInstance().StartCoroutine(GatheringUtility.JoinRoom(param));
				};
			}
		}
	}

	/// <summary>
	/// ギャザリングのチャットAPIの設定
	/// </summary>
	public class GatheringChatApiSettings : IChatApiSettings
	{
		/* ----- IChatApiSettings ----- */

		public ApiType.Type ApiChatMessages
		{
			// Each chat API is mapped to its gathering counterpart.
			get { return ApiType.Type.GatheringChatMessages; }
		}
		public ApiType.Type ApiChatPost
		{
			get { return ApiType.Type.GatheringChatPost; }
		}
		public ApiType.Type ApiChatAddReplay
		{
			get { return ApiType.Type.GatheringChatAddReplay; }
		}
		public ApiType.Type ApiChatReplayDetail
		{
			get { return ApiType.Type.GatheringChatReplayDetail; }
		}
		public ApiType.Type ApiChatAddDeck
		{
			get { return ApiType.Type.GatheringChatAddDeck; }
		}
		public ApiType.Type ApiChatDeleteDeck
		{
			get { return ApiType.Type.GatheringChatDeleteDeck; }
		}
		public ApiType.Type ApiChatDeckLog
		{
			get { return ApiType.Type.GatheringChatDeckLog; }
		}
	}
}
