/*
 * Drives the chat button that drops the player into a battle room automatically. Init sets the
 * label from the gathering rule and wires the click, which checks maintenance and then branches on
 * the rule type. Free battles repeat a vacancy-room request at one-second intervals and fall back
 * to creating a room through the send-room-match UI once retries run out. Tournaments join only
 * after SetViewTournamentRoomMatch has recorded a match, and their request re-issues itself on
 * retry. Chat polling is paused and a loading indicator shown while requests run; both are undone
 * when a request fails or retries run out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using AuthTypes;
using vsjson;
using Wizard.RoomMatch;
using Wizard.RoomMatch.Handler;

namespace Wizard
{
	using static Cute.Toolbox;
	public class GatheringChatAutoJoinRoomMatch : MonoBehaviour, IChatActionUI
	{
		[SerializeField]
		private UIButton _buttonAutoJoinRoomMatch;
		[SerializeField]
		private UILabel _labelAutoJoinRoomMatchBtn;

		private ChatConnectController _chatConnectController;
		private GatheringChatSettings _gatheringChatSettings;
		private System.Action _startCreateRoomAction;
		/// <summary>
		/// Null until SetViewTournamentRoomMatch is called; a null or unmatched value makes a
		/// tournament click show error 5315 instead of joining.
		/// </summary>
		private GatheringMatchedRoom _tournamentMatchedRoom;

		// リトライ時だけのリトライ用定数
		private const float RETRY_INTERVAL = 1f;
		/// <summary>
		/// Both retry paths use these: with a limit of 5, the request runs at most 6 times, because
		/// the sixth NeedsRetry reply makes the count 6 &gt; 5 and ends the attempt.
		/// </summary>
		private const int RETRY_COUNT_MAX = 5;

		// 大会部屋作成RetryAPIのリトライ回数.
		private int _tournamentApiRetryCount = 0;

		/* ----- Public Method ----- */

		public void SetViewTournamentRoomMatch( GatheringMatchedRoom matchedRoom )
		{
			_tournamentMatchedRoom = matchedRoom;

			// The button stays greyed out while no match is recorded; matchedRoom itself must not
			// be null.
			UIManager.SetObjectToGrey( _buttonAutoJoinRoomMatch.gameObject, !matchedRoom.IsMatched );
		}

		/* ----- IChatActionUI ----- */

		/// <summary>
		/// このUIの初期化
		/// </summary>
		/// <param name="chatSettings">チャット設定</param>
		/// <param name="chatConnectController">チャット通信コントローラ</param>
		/// <param name="chatLogUI">チャットUI</param>
		/// <param name="actionAddNewChatLogAfterSendChat">チャット送信成功時に呼び出す処理。新しいチャットログのUIを追加する</param>
		public void Init(IChatSettings chatSettings, ChatConnectController chatConnectController, ChatLogUI chatLogUI, System.Action actionAddNewChatLogAfterSendChat)
		{
			_chatConnectController = chatConnectController;
			// Precondition: chatSettings is a GatheringChatSettings, since the cast result is used
			// below without a null check.
			_gatheringChatSettings = chatSettings as GatheringChatSettings;

			// 先に部屋を作成に行く
			if (_gatheringChatSettings.SendRoomMatchUI != null)
			{
				// Captured as the fallback for when the free-battle vacancy search exhausts its
				// retries; if no send-room UI is set it stays null and that fallback does nothing.
				_startCreateRoomAction = _gatheringChatSettings.SendRoomMatchUI.StartCreateRoom;
			}

			// ボタンテキスト
			if (_gatheringChatSettings.GatheringInfo.Rule.IsTournament)
			{
				_labelAutoJoinRoomMatchBtn.text = Data.SystemText.Get("Gathering_Chat_0022");
			}
			else
			{
				_labelAutoJoinRoomMatchBtn.text = Data.SystemText.Get("Gathering_Chat_0002");
			}

			// ボタンのイベント
			_buttonAutoJoinRoomMatch.onClick.Clear();
			_buttonAutoJoinRoomMatch.onClick.Add(new EventDelegate(delegate()
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				EnterAutoJoinRoomMatch();
			}));
		}

		/* ----- Private Method ----- */

		public void EnterAutoJoinRoomMatch()
		{
			// The maintenance check runs before any request; error 2030 is shown and the click
			// ends there.
			if (GatheringChat.IsMaintenance(Data.MaintenanceCodeList, _gatheringChatSettings.GatheringInfo.Rule))
			{
				ErrorDialog.Dialog.Create(2030);
				return;
			}

			var gatheringInfo = _gatheringChatSettings.GatheringInfo;
			if (gatheringInfo.Rule.Type == GatheringRule.eType.FREE_BATTLE)
			{
				// フリー対戦
				UIManager.GetInstance().StartCoroutine(EnterVacancyRoom(gatheringInfo));
			}
			else if (gatheringInfo.Rule.Type == GatheringRule.eType.TOURNAMENT)
			{
				// 大会
				if (_tournamentMatchedRoom == null || !_tournamentMatchedRoom.IsMatched)
				{
					// Without a recorded match, a dialog with error 5315 is shown, and its button
					// returns to my page.
					var dialog = UIManager.GetInstance().CreateDialogClose();
					ErrorDialog.Dialog.Setup(dialog, 5315.ToString());
					dialog.SetPanelDepth(5400);
					dialog.onPushButton1 = delegate()
					{
						UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
					};
				}
				else
				{
					EnterTournamentRoom(gatheringInfo);
				}
			}
			else
			{
				Debug.LogError("ユーザー大会タイプが不正です。:" + gatheringInfo.Rule.Type.ToString());
			}
		}

		private IEnumerator EnterVacancyRoom(GatheringInfo gatheringInfo)
		{
			var isRoomReady = false;
			var retryCount = 0;

			// The loading indicator and paused polling stay in effect through a successful join;
			// only the failure and give-up branches below undo them.
			UIManager.GetInstance().createInSceneCenterLoading();
			_chatConnectController.PausePolling();

			GatheringAutoJoinTaskInfo gatheringAutoJoinTaskInfo = null;
			var battleId = "";

			// 繰り返し
			while (!isRoomReady)
			{
				// 未接続中通信
				var enterVacancyRoomTask = new GatheringRoomEnterVacancyRoomTask(gatheringInfo);
				yield return UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(enterVacancyRoomTask));
				gatheringAutoJoinTaskInfo = enterVacancyRoomTask.GatheringAutoJoinTaskInfo;

				// 成功したかどうか
				if (!enterVacancyRoomTask.IsResultSuccess)
				{
					_chatConnectController.ResetPolling();
					UIManager.GetInstance().closeInSceneCenterLoading();
					yield break;
				}
				battleId = enterVacancyRoomTask.BattleID;

				// リトライ
				if (gatheringAutoJoinTaskInfo.NeedsRetry)
				{
					// リトライ回数が最大なら
					if (++retryCount > RETRY_COUNT_MAX)
					{
						_chatConnectController.ResetPolling();
						UIManager.GetInstance().closeInSceneCenterLoading();
						if (_startCreateRoomAction != null)
						{
							// Giving up hands over to room creation, which runs the send-room UI's
							// click handlers as if its button had been pressed.
							_startCreateRoomAction();
						}
						yield break;
					}

					// 待機
					yield return new WaitForSeconds(RETRY_INTERVAL);
				}
				else
				{
					isRoomReady = true;
				}
			}

			// オーナーかどうかで、接続時のポジションが変わる
			var positionMode = gatheringAutoJoinTaskInfo.IsOwner ? RoomConnectController.PositionMode.OWNER : RoomConnectController.PositionMode.VISITOR;

			// ゲームに参加
			string roomId = gatheringAutoJoinTaskInfo.IsOwner ? "" : gatheringAutoJoinTaskInfo.RoomId;
			var param = new RoomConnectController.InitializeParameter(positionMode, gatheringInfo.Rule.BattleParameterInstance, roomId);
			param.IsGathering = true;
			param.GatheringAutoJoinTaskInfo = gatheringAutoJoinTaskInfo;

			// battleId comes from the last successful vacancy response.
			UIManager.GetInstance().StartCoroutine(GatheringUtility.JoinRoom(param, battleId));
			yield break;
		}

		private void EnterTournamentRoom(GatheringInfo gatheringInfo)
		{
			UIManager.GetInstance().createInSceneCenterLoading();
			_chatConnectController.PausePolling();

			// ここで作成時の通信を行う
			_tournamentApiRetryCount = 0;
			GatheringRoomEnterTournamentRoom( gatheringInfo );
		}

		private void GatheringRoomEnterTournamentRoom(GatheringInfo gatheringInfo)
		{
			// 未接続中通信で大会部屋のAPI叩いて結果をもらう
			var tournamentTask = new GatheringRoomEnterTournamentRoomTask(gatheringInfo);

			// On success the reply is inspected in EnterTournamentSuccess; on failure polling is
			// reset and the loading indicator closed.
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(
				tournamentTask,
				(result) =>
				{
					// 該当大会の通信成功後.
					UIManager.GetInstance().StartCoroutine( EnterTournamentSuccess( tournamentTask, gatheringInfo ) );
				},
				null,
				(result) =>
				{
					// 該当大会の通信失敗.
					_chatConnectController.ResetPolling();
					UIManager.GetInstance().closeInSceneCenterLoading();
				}
			));
		}

		/// <summary>
		/// 該当大会部屋の通信成功後に行われる処理
		/// </summary>
		/// <returns>The tournament success.</returns>
		/// <param name="tournamentTask">Tournament task.</param>
		/// <param name="gatheringInfo">Gathering info.</param>
		private IEnumerator EnterTournamentSuccess( GatheringRoomEnterTournamentRoomTask tournamentTask,
		                                            GatheringInfo gatheringInfo )
		{
			var gatheringAutoJoinTaskInfo = tournamentTask.GatheringAutoJoinTaskInfo;
			// A retry waits RETRY_INTERVAL and then issues a brand-new request through
			// GatheringRoomEnterTournamentRoom, so the retry loop is a chain of callbacks, with
			// the count held in the field.
			if( gatheringAutoJoinTaskInfo.NeedsRetry )
			{
				// 作成に失敗していた場合、Retryが必要なため.
				_tournamentApiRetryCount++;
				if( _tournamentApiRetryCount > RETRY_COUNT_MAX )
				{
					// 該当大会部屋作成Retry上限. 終了処理.
					_chatConnectController.ResetPolling();
					UIManager.GetInstance().closeInSceneCenterLoading();

					// Unlike the free-battle path, running out of tournament retries shows a
					// TIMEOUT_NORETRY error rather than falling back to room creation.
					ErrorDialog.Dialog.Create( "TIMEOUT_NORETRY" );
				}
				else
				{
					// 該当大会部屋作成RetryAPIじゃないと駄目なため.
					yield return new WaitForSeconds(RETRY_INTERVAL);
					GatheringRoomEnterTournamentRoom( gatheringInfo );
				}
			}
			else
			{
				var positionMode = gatheringAutoJoinTaskInfo.IsOwner ? RoomConnectController.PositionMode.OWNER : RoomConnectController.PositionMode.VISITOR;

				// 大会部屋新規作成成功後に、push接続待ち状態になるため、接続用処理を叩く.
				string roomId = gatheringAutoJoinTaskInfo.IsOwner ? "" : gatheringAutoJoinTaskInfo.RoomId;
				var param = new RoomConnectController.InitializeParameter(positionMode, gatheringInfo.Rule.BattleParameterInstance, roomId);
				param.IsGathering = true;
				param.GatheringAutoJoinTaskInfo = gatheringAutoJoinTaskInfo;

				UIManager.GetInstance().StartCoroutine(GatheringUtility.JoinRoom(param, tournamentTask.BattleID));
			}

		}
	}
}
