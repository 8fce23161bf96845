/*
 * Root of the room waiting screen. Awake picks one child room prefab from the battle type and
 * rule, adds it under this object and passes itself to the child. onFirstStart then initializes
 * the child, onClose closes it and destroys its component, and scene-change dialogs are forwarded
 * to it. Without a connect controller, Awake shows an error dialog leading back to MyPage and
 * creates no child.
 */
using Cute;
using EventCommon;
using Wizard.Rate;
using UnityEngine;

namespace Wizard.RoomMatch {
	/// <summary>
	/// 部屋マッチ調整待機画面ルート
	/// </summary>
	public class RoomRoot : UIBase {
		[SerializeField]
		private GameObject _roomSingleDeckPrefab;
		[SerializeField]
		private GameObject _roomBo1DeckOpenPrefab;
		[SerializeField]
		private GameObject _roomTwoPickPrefab;
		[SerializeField]
		private GameObject _roomTwoPickDraftPrefab;
		[SerializeField]
		private GameObject _roomTwoPickMultiDeckPrefab;
		[SerializeField]
		private GameObject _roomMultiDeckPrefab;
		[SerializeField]
		private GameObject _roomMutliDeckBanPrefab;
		[SerializeField]
		private GameObject _roomTournamentPrefab;
		[SerializeField]
		private GameObject _guildInvitePrefab;
		[SerializeField]
		private GameObject _guildAndFriendInvitePrefab;
		
		public GameObject GuildInvitePrefab { get { return _guildInvitePrefab; } }

		public GameObject GuildAndFriendInvitePrefab { get { return _guildAndFriendInvitePrefab; } }
		
		private RoomBase _childRoom;

		/// <summary>
		/// Checks run in a fixed order: two-pick first, whatever the rule; then Bo3 or Bo5 in a
		/// convention or gathering; plain Bo3 or Bo5; the ban rules; open-deck; single deck. For
		/// example, a non-two-pick Bo5 gathering room gets the tournament prefab.
		/// </summary>
		private void Awake() {
			if (RoomBase.ConnectController == null) {
				DialogBase dia = Wizard.ErrorDialog.Dialog.Create("1764");
				dia.SetButtonText(Data.SystemText.Get("System_0010"));
				dia.onPushButton1 = () => {
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
				};
				// _childRoom stays null here, so onFirstStart and onClose skip the child.
				return;
			}

			GameObject childRoomObj = null;
			RoomConnectController.BattleRule rule = RoomBase.ConnectController.BattleParameterInstance.Rule;

			//2pickデッキ選択
			if (RoomBase.ConnectController.BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick) {
				// Two-pick Bo3 or Bo5 uses the multi-deck prefab even when backdraft is set;
				// backdraft is checked only for other rules.
				if (rule == RoomConnectController.BattleRule.Bo3
					|| rule == RoomConnectController.BattleRule.Bo5) {
					childRoomObj = NGUITools.AddChild(this.gameObject, _roomTwoPickMultiDeckPrefab);
				} else if (RoomBase.ConnectController.BattleParameterInstance.IsBackDraft) {
					childRoomObj = NGUITools.AddChild(this.gameObject, _roomTwoPickDraftPrefab);
				} else {
					childRoomObj = NGUITools.AddChild(this.gameObject, _roomTwoPickPrefab);
				}
			}
			//複数デッキ使用ルール
			else if ((rule == RoomConnectController.BattleRule.Bo3 || rule == RoomConnectController.BattleRule.Bo5)
			&& (RoomBase.ConnectController.IsConvention || RoomBase.ConnectController.IsGathering)) {
				childRoomObj = NGUITools.AddChild(this.gameObject, _roomTournamentPrefab);
			}
			else if (rule == RoomConnectController.BattleRule.Bo3 || rule == RoomConnectController.BattleRule.Bo5) {
				childRoomObj = NGUITools.AddChild(this.gameObject, _roomMultiDeckPrefab);
			}
			else if (rule == RoomConnectController.BattleRule.Bo3Ban || rule == RoomConnectController.BattleRule.Bo5Ban) {
				childRoomObj = NGUITools.AddChild(this.gameObject, _roomMutliDeckBanPrefab);
			} else if (RoomBase.ConnectController.BattleParameterInstance.IsOpenDeckRoom) {
				childRoomObj = NGUITools.AddChild(this.gameObject, _roomBo1DeckOpenPrefab);
			} else {
				childRoomObj = NGUITools.AddChild(this.gameObject, _roomSingleDeckPrefab);
			}

			_childRoom = childRoomObj.GetComponent<RoomBase>();
			// The child receives this root now, but its Initialize runs later, in onFirstStart.
			_childRoom.InitializeRoot(this);
		}

		public override void onFirstStart() {
			IsShowFooterMenu = true;
			base.onFirstStart();
			if (_childRoom != null) {
				_childRoom.Initialize();
			}
		}

		protected override void onOpen() {

			base.onOpen();

		}

		protected override void onClose() {
			base.onClose();
			if (_childRoom != null) {
				_childRoom.onClose();
				// Destroy is given the RoomBase component, so it removes that component rather
				// than the child's GameObject.
				Destroy(_childRoom);
			}
		}

		/// <summary>
		/// シーン遷移ダイアログを生成する
		/// </summary>
		/// <param name="nextScene">移行先のシーン</param>
		/// <param name="moveCallBack">遷移時の呼び出しメソッド</param>
		/// <param name="param">パラメータ</param>
		public void CreateChangeSceneDialog(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param = null, System.Action moveCallBack = null) {
			_childRoom.CreateChangeSceneDialog(nextScene, param, moveCallBack);
		}
	}
}
