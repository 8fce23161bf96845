/*
 * Configures one chat button whose action depends on whether the player owns the gathering: owners
 * get a red interrupt button and everyone else a default leave button. Either click pauses chat
 * polling and opens a confirmation dialog. Cancelling or dismissing the dialog resumes polling,
 * while confirming sends an interrupt or leave request. When that request answers, polling is
 * stopped and a notice dialog is shown, and the notice starting to close triggers the return to
 * the my-page gathering menu.
 */
using UnityEngine;
using Cute;
using AuthTypes;
using vsjson;

namespace Wizard
{
	public class GatheringChatInterruptOrLeave : MonoBehaviour, IChatActionUI
	{
		[SerializeField]
		private UIButton _button;
		[SerializeField]
		private UILabel _label;

		/// <summary>
		/// Set once in Init; only the OWNER role counts as owner.
		/// </summary>
		private bool _isOwner;

		private ChatConnectController _chatConnectController;

		/// <summary>
		/// Normal and pressed sprite pairs: the red pair is used for the owner's interrupt and the
		/// default pair for a member's leave.
		/// </summary>
		private const string BUTTON_SPRITE_NAME_DEFAULT_OFF = "btn_common_01_s_off";
		private const string BUTTON_SPRITE_NAME_DEFAULT_ON = "btn_common_01_s_on";
		private const string BUTTON_SPRITE_NAME_RED_OFF = "btn_common_04_s_off";
		private const string BUTTON_SPRITE_NAME_RED_ON = "btn_common_04_s_on";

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

			// 型キャスト
			var gatheringChatSettings = chatSettings as GatheringChatSettings;
			_isOwner = gatheringChatSettings.GatheringInfo.Role == GatheringRule.eRole.OWNER;

			//　ボタン
			_button.onClick.Clear();

			// オーナーの場合
			if (_isOwner)
			{
				// 中断
				_label.text = Data.SystemText.Get("Gathering_Chat_0011");
				_button.onClick.Add(new EventDelegate(OnClickInterrupt));
				_button.normalSprite = BUTTON_SPRITE_NAME_RED_OFF;
				_button.pressedSprite = BUTTON_SPRITE_NAME_RED_ON;
			}
			// メンバーの場合
			else
			{
				// 抜ける
				_label.text = Data.SystemText.Get("Gathering_Chat_0015");
				_button.onClick.Add(new EventDelegate(OnClickLeave));
				_button.normalSprite = BUTTON_SPRITE_NAME_DEFAULT_OFF;
				_button.pressedSprite = BUTTON_SPRITE_NAME_DEFAULT_ON;
			}
		}

		/// <summary>
		/// 中断ボタンをタップした時
		/// </summary>
		private void OnClickInterrupt()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);

			// Polling is paused before the dialog opens; each way out of the dialog either resumes
			// it or, after a confirmed request, stops it.
			PauseChatPolling();

			var systemText = Data.SystemText;

			var confirmDialog = UIManager.GetInstance().CreateDialogClose();
			confirmDialog.SetTitleLabel(systemText.Get("Gathering_Chat_0012"));
			confirmDialog.SetText(systemText.Get("Gathering_Chat_0013"));
			confirmDialog.SetButtonText(systemText.Get("Gathering_Chat_0014"), systemText.Get("Common_0005"));
			confirmDialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
			confirmDialog.SetSize(DialogBase.Size.S);
			confirmDialog.onPushButton1 = () =>
			{
				// 中断通信
				var task = new GatheringInterruptTask();

				// The result is not inspected; polling stops and the return notice appears once
				// the callback runs.
				_chatConnectController.StartConnectCommon(task, (result) =>
				{
					StopChatPolling();
					ChangeViewWithDialog(systemText.Get("Gathering_Chat_0019"));
				});

			};
			// Cancel and closing without a choice both resume polling, undoing the pause above.
			confirmDialog.onPushButton2 = ResumeChatPolling;
			confirmDialog.onCloseWithoutSelect = ResumeChatPolling;
		}

		/// <summary>
		/// 抜けるボタンをタップした時
		/// </summary>
		private void OnClickLeave()
		{

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);

			PauseChatPolling();

			var systemText = Data.SystemText;

			var confirmDialog = UIManager.GetInstance().CreateDialogClose();
			confirmDialog.SetTitleLabel(systemText.Get("Gathering_Chat_0016"));
			confirmDialog.SetText(systemText.Get("Gathering_Chat_0017"));
			confirmDialog.SetButtonText(systemText.Get("Gathering_Chat_0018"), systemText.Get("Common_0005"));
			confirmDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			confirmDialog.SetSize(DialogBase.Size.S);
			confirmDialog.onPushButton1 = () =>
			{
				// 退出通信
				var task = new GatheringLeaveTask();

				// Mirrors the interrupt flow, with the leave request and its own notice text.
				_chatConnectController.StartConnectCommon(task, (result) =>
				{
					StopChatPolling();
					ChangeViewWithDialog(systemText.Get("Gathering_Chat_0020"));
				});
					
			};
			confirmDialog.onPushButton2 = ResumeChatPolling;
			confirmDialog.onCloseWithoutSelect = ResumeChatPolling;
		}

		private void ChangeViewWithDialog(string text)
		{
			// ダイアログを表示
			// ポップアップが消え次第gathering画面への遷移を行う
			var dialog = UIManager.GetInstance().CreateConfirmationDialog(text);
			// The return starts as soon as the notice begins closing and goes to my-page menu 3
			// with the gathering action menu.
			dialog.OnCloseStart = Gathering.BackToMyPageForDrop;
		}

		/// <summary>
		/// チャット用ポーリングを休止する
		/// </summary>
		private void PauseChatPolling()
		{
			_chatConnectController.PausePolling();
		}

		/// <summary>
		/// チャット用ポーリングを再開する
		/// </summary>
		private void ResumeChatPolling()
		{
			_chatConnectController.ResumePolling();
		}

		/// <summary>
		/// チャット用ポーリングを停止する
		/// </summary>
		private void StopChatPolling()
		{
			// リトライなどの処理が入るため、ResetPollingで完全には止めないようにしておく
			_chatConnectController.StopPolling();
		}

	}
}
