/*
 * Hands the guild chat its settings through IChatSettings. The guild_chat API types come from a
 * GuildChatApiSettings made in the constructor, and the read-marker key and log plate prefab are
 * passed on as they are. Replays opened from the chat return to the guild screen. Both join
 * actions route a room id through the same private JoinRoom; only the position mode differs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// The guild chat's settings: its APIs (guild_chat/*), where the last read message is kept,
	/// the log plate, and joining by id the rooms its members post.
	/// </summary>
	public class GuildChatSettings : MonoBehaviour, IChatSettings
	{
		[SerializeField]
		private ChatLogPlate _prefabChatLogPlate;

		public IChatApiSettings ApiSettings { get; private set; }

		/// <summary>
		/// Set in the constructor, so ApiSettings is there as soon as the component exists, before
		/// any Unity callback runs.
		/// </summary>
		public GuildChatSettings()
		{
			ApiSettings = new GuildChatApiSettings();
		}

		public KeyValuePair<string, int> PlayerPrefsKeyLatestReadChatMessageId
		{
			get { return PlayerPrefsWrapper.READ_LATEST_GUILD_CHAT_MESSAGE_ID; }
		}

		public ChatLogPlate PrefabChatLogPlate
		{
			get { return _prefabChatLogPlate; }
		}

		public UIManager.ViewScene ReplayBackScene
		{
			get { return UIManager.ViewScene.Guild; }
		}

		public UIManager.ChangeViewSceneParam ReplayBackSceneParam
		{
			// A new parameter object on every read, so a caller changing one does not change what
			// later readers get.
			get { return new UIManager.ChangeViewSceneParam() { IsUpdateFooterMenuTexture = true }; }
		}

		//! Every member may join a posted room.
		public Action<GameObject> OnSetChatLogRoomInfoViewJoinButton
		{
			get { return joinVisitorBtn => joinVisitorBtn.SetActive(true); }
		}

		public Action<string> OnClickBtnJoinRoomVisitor
		{
			// Each read returns a new delegate; the visitor and watcher actions differ only in the
			// position mode handed to JoinRoom.
			get { return roomId => JoinRoom(RoomConnectController.PositionMode.VISITOR, roomId); }
		}

		public Action<string> OnClickBtnJoinRoomWatcher
		{
			get { return roomId => JoinRoom(RoomConnectController.PositionMode.WATCHER, roomId); }
		}

		//! The room's rule comes with entering it, as for a room id typed in.
		private static void JoinRoom(RoomConnectController.PositionMode mode, string roomId)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// The battle parameter is a free battle with no rule chosen.
			var param = new RoomConnectController.InitializeParameter(mode, new BattleParameter(NetworkDefine.ServerBattleType.Free, Format.Max, TwoPickFormat.None, RoomConnectController.BattleRule.None, false), roomId);
			// Static, so it has no MonoBehaviour of its own and runs the coroutine on UIManager.
			// The overload joins with an empty battle id.
			UIManager.GetInstance().StartCoroutine(GatheringUtility.JoinRoom(param));
		}
	}

	/// <summary>
	/// Fixed mapping from each chat operation to its guild API type.
	/// </summary>
	public class GuildChatApiSettings : IChatApiSettings
	{
		public ApiType.Type ApiChatMessages { get { return ApiType.Type.GuildChatMessages; } }
		public ApiType.Type ApiChatPost { get { return ApiType.Type.GuildChatPost; } }
		public ApiType.Type ApiChatAddReplay { get { return ApiType.Type.GuildChatAddReplay; } }
		public ApiType.Type ApiChatReplayDetail { get { return ApiType.Type.GuildChatReplayDetail; } }
		public ApiType.Type ApiChatAddDeck { get { return ApiType.Type.GuildChatAddDeck; } }
		public ApiType.Type ApiChatDeleteDeck { get { return ApiType.Type.GuildChatDeleteDeck; } }
		public ApiType.Type ApiChatDeckLog { get { return ApiType.Type.GuildChatDeckLog; } }
	}
}
