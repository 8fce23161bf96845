/*
 * Provides the chat button that shows the gathering's deck list. A click sends a confirm-deck-list
 * request through the chat connection controller, and the reply builds a single-format deck select
 * dialog on the Loading layer. Choosing a deck opens a detail dialog hosted in a close dialog
 * whose button opens the full deck view, hiding the list while that view is up and restoring it
 * afterwards. The detail dialog's callback re-requests the list and rebuilds it without fade or
 * open sound. Voice assets gathered in a shared list are stopped and released on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using AuthTypes;
using vsjson;
using Cute;

namespace Wizard
{
	using static Cute.Toolbox;
	public class GatheringChatDeckList : MonoBehaviour, IChatActionUI
	{
		private const int DECK_DETAIL_DIALOG_DEPTH = 100;

		[SerializeField]
		private UIButton _buttonGatheringDeckList;
		[SerializeField]
		private UILabel _labelGatheringDeckListButton;
		[SerializeField]
		private DeckDetailDialog _deckDetailDialogPrefab;

		/// <summary>
		/// Holds the latest list dialog; each rebuild replaces it, and a refresh closes the old one
		/// first.
		/// </summary>
		private DeckDetailDialog _deckDetailDialog;
		private GatheringInfo _gatheringInfo;
		private DialogBase _dialogDeckList;

		/// <summary>
		/// Handed to every detail dialog; OnDestroy releases whatever asset names it holds.
		/// </summary>
		readonly List<string> _loadedVoiceList = new List<string>();

		private ChatConnectController _chatConnectController;
		private ChatLogUI _chatLogUI;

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
			_chatLogUI = chatLogUI;

			// 型キャスト
			var gatheringChatSettings = chatSettings as GatheringChatSettings;

			// Precondition: chatSettings is a GatheringChatSettings, since the cast result is
			// dereferenced here.
			_gatheringInfo = gatheringChatSettings.GatheringInfo;

			_labelGatheringDeckListButton.text = GetTextDeckListTitle(_gatheringInfo);
			_buttonGatheringDeckList.onClick.Clear();
			_buttonGatheringDeckList.onClick.Add(new EventDelegate(delegate ()
			{
				OnClickGatheringDeckList();
			}));
		}

		private string GetTextDeckListTitle(GatheringInfo gatheringInfo)
		{
			// 編成デッキのみ使用可能の時
			if (gatheringInfo.Rule.IsEntryDeckOnly)
			{
				return Data.SystemText.Get("Gathering_Chat_0001");
			}

			// それ以外の場合（デッキを選んで情報を見られることが無くなった）
			return Data.SystemText.Get("Gathering_Chat_0021");
		}

		/// <summary>
		/// 大会デッキ一覧ダイアログを開く
		/// </summary>
		private void OnClickGatheringDeckList()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);

			// 同時使用NG通信
			var task = new GatheringConfirmDeckListTask();
			// The reply code is not checked; the list is built from whatever data the task holds
			// when the callback runs.
			_chatConnectController.StartConnectCommon(task, (code) =>
			{
				CreateDeckList(task.DeckGroupListData, task.DeckFormat);
			});
		}

		/// <summary>
		/// isFadeBackView false resets the background alpha and isOpenSE false silences the open
		/// sound; the refresh path passes both as false so the rebuilt list appears without a
		/// second fade or sound.
		/// </summary>
		private void CreateDeckList(DeckGroupListData deckGroupListData, Format deckFormat, bool isFadeBackView = true, bool isOpenSE = true)
		{
			// Dialog作成
			var deckSelectUIDialog = DeckSelectUIDialog.Create(
				GetTextDeckListTitle(_gatheringInfo)
				, deckGroupListData
				, deckFormat
				, DeckSelectUIDialog.eFormatChangeUIType.SingleFormat
				, false
				, (dialog, deck) =>
				{
					CreateDeckDetailDialog(deck);
				}
				, null);
			_dialogDeckList = deckSelectUIDialog.Dialog;
			_dialogDeckList.IsEnableOpenSe = isOpenSE;

			if (!isFadeBackView)
			{
				_dialogDeckList.ResetBackViewAlpha();
			}

			_dialogDeckList.SetLayer("Loading");
		}

		private void CreateDeckDetailDialog(DeckData deck)
		{
			// デッキ詳細ダイアログの表示
			_deckDetailDialog = Instantiate(_deckDetailDialogPrefab);
			_deckDetailDialog.gameObject.SetActive(true);
			_deckDetailDialog.InitializeForGathering(
				deck,
				_gatheringInfo.Rule.IsEntryDeckOnly,
				() =>
				{
					// 同時使用NG通信
					var task = new GatheringConfirmDeckListTask();
					_chatConnectController.StartConnectCommon(task, (code) =>
					{
						// 開いていたダイアログがあったら閉じる
						_dialogDeckList.Close();

						CreateDeckList(task.DeckGroupListData, task.DeckFormat, false, false);
					});
				},
				_loadedVoiceList
			);

			// 閉じるボタンを「開く」に表示を変更
			var dataDialogClose = UIManager.GetInstance().CreateDialogClose();

			// デッキ詳細ダイアログの内容を設定
			dataDialogClose.SetSize(DialogBase.Size.M);
			dataDialogClose.SetPanelDepth(DECK_DETAIL_DIALOG_DEPTH);
			dataDialogClose.SetTitleLabel(string.Empty);
			dataDialogClose.SetObj(_deckDetailDialog.gameObject);
			dataDialogClose.OnClose += () =>
			{
				// Final runs whenever the host dialog closes, whatever the route.
				_deckDetailDialog.Final();
			};

			// デッキ全体情報を開く「閉じる→開く」ボタン押下後のイベント
			System.Action OnOpenDeckView = () =>
			{
				if (_dialogDeckList != null)
				{
					// デッキリストの一覧を表示中だったら、デッキリストの一覧を非表示にする
					_dialogDeckList.SetActive(false);
				}

				// 閉じる→開くだと、3DMODELが4つとも出てきてしまうため。
				// 先にデッキ詳細ダイアログを消したいので非表示→閉じる のような形にする
				dataDialogClose.Close();
			};

			// デッキ全体情報を閉じる時イベント
			System.Action OnCloseDeckView = () =>
			{
				if (_dialogDeckList != null)
				{
					// デッキリストの一覧を表示中だったら、デッキリストの一覧を表示する
					_dialogDeckList.SetActive(true);
				}
			};

			// 開くボタン押下時イベント
			System.Action onPushButton = () =>
			{
				// デッキ全体情報を表示
				_chatLogUI.ShowDeckViewByDeckData(deck, OnOpenDeckView, OnCloseDeckView, false, false);
			};

			dataDialogClose.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
			dataDialogClose.SetButtonText(Data.SystemText.Get("Card_0083"));
			dataDialogClose.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;
			dataDialogClose.onPushButton1 = onPushButton;
			// Button 1 leaves the host open; the host is closed by OnOpenDeckView, which is passed
			// to the deck view.
			dataDialogClose.isNotCloseWindowButton1 = true;
		}

		void OnDestroy()
		{
			// Only when assets were loaded: every voice is stopped, then the collected asset group
			// is released and the list emptied.
			if (_loadedVoiceList.Count > 0)
			{
				GameMgr.GetIns().GetSoundMgr().StopVoiceAll(0);
				ResourcesManager.RemoveAssetGroup(_loadedVoiceList);
				_loadedVoiceList.Clear();
			}
		}
	}
}
