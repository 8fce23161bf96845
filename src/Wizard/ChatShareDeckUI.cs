/*
 * Fetches the chat's shared deck logs and shows them in a deck selection dialog, grouped by
 * format. Init wires the list button, and each click runs a fetch. ShowDeckLogList picks a
 * starting format from the result. UpdateDeckLogListAndCreateDialog stores the lists in a
 * dictionary keyed by format, and CreateDialogDeckList builds the dialog from that dictionary.
 * Picking a deck hands it to the chat log's deck view, whose callbacks hide, reshow or rebuild the
 * dialog held in _dialogDeckList, so both fields stay shared across these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using NetworkTask = Cute.NetworkTask;
using Toolbox = Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// デッキシェアに関するクラス
	/// </summary>
	public class ChatShareDeckUI : MonoBehaviour, IChatActionUI
	{
		// ******************** インスペクター ******************** //
		[SerializeField]
		private UIButton _btnDeckLogList; // デッキログ一覧ボタン

		/// <summary>
		/// チャットのAPI設定
		/// </summary>
		private IChatApiSettings _chatApiSettings;

		/// <summary>
		/// チャット関連の通信
		/// </summary>
		private ChatConnectController _chatConnectCtr;

		/// <summary>
		/// チャットのログUI
		/// </summary>
		private ChatLogUI _chatLogUI;

		/// <summary>
		/// デッキログリストのダイアログ
		/// </summary>
		private DialogBase _dialogDeckList;

		/// <summary>
		/// フォーマット別デッキログ情報
		/// </summary>
		private Dictionary<Format, List<ChatMessageInfo.DeckLogData>> _deckLogDataListFormatDict = new Dictionary<Format, List<ChatMessageInfo.DeckLogData>>();

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="chatSettings">チャットの設定</param>
		/// <param name="chatConnectCtr">チャットの通信</param>
		/// <param name="chatLogUI">チャットのログUI</param>
		/// <param name="actionAddNewChatLogAfterSendChat">チャット送信後新規ログ問い合わせを行うアクション</param>
		public void Init(IChatSettings chatSettings, ChatConnectController chatConnectCtr, ChatLogUI chatLogUI, Action actionAddNewChatLogAfterSendChat)
		{
			// Init must run before the button is pressed, because the click path reads these three
			// references.
			_chatApiSettings = chatSettings.ApiSettings;
			_chatConnectCtr = chatConnectCtr;
			_chatLogUI = chatLogUI;

			// デッキログ一覧ボタン
			_btnDeckLogList.onClick.Clear();
			// The handler list is cleared just before, so calling Init again still leaves one
			// handler, and each click starts a fresh fetch.
			_btnDeckLogList.onClick.Add(new EventDelegate(
				delegate
				{
					// サウンド
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

					// デッキログ一覧UI
					ShowDeckLogList();
				}));
		}

		/// <summary>
		/// デッキログ一覧UIの表示
		/// </summary>
		private void ShowDeckLogList()
		{
			// The callback reads the per-format lists that the task holds once the request
			// completes.
			ChatDeckLogTask task = new ChatDeckLogTask(_chatApiSettings.ApiChatDeckLog);
			_chatConnectCtr.StartConnectCommon(task, (NetworkTask.ResultCode r) =>
			{
				// 対象フォーマット
				Format format = Format.Rotation;

				// ローテーションのデッキがない場合、他のフォーマットを選択状態にする
				if (task.DeckLogListRotation.Count <= 0)
				{
					// アンリミデッキが存在する場合
					if (task.DeckLogListUnlimited.Count > 0)
					{
						// The fallback order is Unlimited, then PreRotation, Crossover and
						// MyRotation, each only if it has decks and its period is active. If every
						// list is empty, the format stays Rotation.
						format = Format.Unlimited;
					}
					// プレローテーションのデッキがあり、期間中の場合
					else if (Prerelease.Status != Prerelease.PRE_ROTATION_STATUS.NONE && task.DeckLogListPreRotation.Count > 0)
					{
						format = Format.PreRotation;
					}
					// クロスオーバーのデッキがあり、期間中の場合
					else if (Data.Crossover.IsWithinAnyPeriod == true && task.DeckLogListCrossover.Count > 0)
					{
						format = Format.Crossover;
					}
					// マイローテーションのデッキがあり、期間中の場合
					else if(Data.MyRotationAllInfo.IsMyRotationEnable && task.DeckLogListMyRotation != null && task.DeckLogListMyRotation.Count > 0)
					{
						// MyRotation is the only list here checked for null before its count is
						// read.
						format = Format.MyRotation;
					}
				}

				// デッキログ一覧からUIダイアログを作る
				UpdateDeckLogListAndCreateDialog(task.DeckLogListRotation, task.DeckLogListUnlimited, task.DeckLogListPreRotation, task.DeckLogListCrossover, task.DeckLogListMyRotation, format);
			});
		}

		/// <summary>
		/// デッキログ一覧UIの作成
		/// </summary>
		/// <param name="format">対象フォーマット</param>
		private void CreateDialogDeckList(Format format)
		{
			// Holds the first usable deck of the first non-empty format in dictionary order; it
			// stays null if no deck is usable.
			DeckData primaryFirstDisplayDeck = null;

			// ダイアログからエラー確認後、デッキ閲覧モードへ変える
			List<DeckGroup> listDeckGroup = new List<DeckGroup>();
			// Formats with an empty list get no group at all.
			foreach (var deckLogInfo in _deckLogDataListFormatDict)
			{
				// リストが存在する場合、整形して格納
				if (0 < deckLogInfo.Value.Count)
				{
					List<DeckData> listDeck = ChatMessageInfo.DeckLogData.ConvertDeckDataList(deckLogInfo.Value);

					// 最初に使用可能なデッキを対象にする
					if (primaryFirstDisplayDeck == null)
					{
						primaryFirstDisplayDeck = listDeck.FirstOrDefault(deck => deck.IsUsable() == true);
					}

					// 領域を確保しつつ9の倍数じゃない場合は合わせる
					int surplus = listDeck.Count % 9;
					// The list is padded to a multiple of 9: 14 decks give a surplus of 5, so 4
					// dummy decks of that format are added, making 18. A list of exactly 9 gets no
					// padding.
					if (0 < surplus)
					{
						// 穴埋め分を差し込む
						int deckNum = 9 - surplus;
						for (int i = 0; i < deckNum; ++i)
						{
							// ダミーデッキを差し込んで穴埋め
							listDeck.Add(new DeckData(deckLogInfo.Key));
						}
					}

					// 各データ格納
					listDeckGroup.Add(new DeckGroup(listDeck, deckLogInfo.Key, DeckAttributeType.CustomDeck));
				}
			}

			DeckGroupListData deckGroupList = new DeckGroupListData(listDeckGroup);
			// PreRotation stays visible in the dialog while the prerelease status is active, even
			// when that format has no decks.
			deckGroupList.ForceVisiblePreRotation(Prerelease.Status != Prerelease.PRE_ROTATION_STATUS.NONE);

			// フォーマット切り替えの形式
			var formatChangeType = DeckSelectUIDialog.eFormatChangeUIType.NormalFormatOnly;
			// Only one switcher layout is chosen, in priority order: PreRotation first, then an
			// existing Crossover deck group, then MyRotation, else normal formats only.
			if (Prerelease.Status != Prerelease.PRE_ROTATION_STATUS.NONE)
			{
				formatChangeType = DeckSelectUIDialog.eFormatChangeUIType.WithPrerotation;
			}
			else if (DeckListUtility.DeckGroupDataBaseClone().Any(deckgroup => deckgroup.DeckFormat == Format.Crossover))
			{
				formatChangeType = DeckSelectUIDialog.eFormatChangeUIType.WithCrossover;
			}
			else if(Data.MyRotationAllInfo.IsMyRotationEnable)
			{
				formatChangeType = DeckSelectUIDialog.eFormatChangeUIType.WithMyRotation;
			}

			DeckSelectUI.InitOptions titleOptions = new DeckSelectUI.InitOptions();

			// Only the Japanese text language moves the long title.
			if(CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Jpn.ToString())
			{
				// 長文で且つタイトルと交差してしまうので座標調整
				titleOptions.LongTextTitlePosition = 34;
			}
			titleOptions.PrimaryFirstDisplayDeck = primaryFirstDisplayDeck;

			DeckSelectUIDialog deckSelectUIDialog = DeckSelectUIDialog.Create(Data.SystemText.Get("Guild_Chat_0013")
				, deckGroupList, format, formatChangeType, false, (DialogBase dialogDeckList, DeckData deckData) =>
				{
					// デッキ閲覧モードへ変える
					ShowDeckViewFromDeckLog(deckData);
				}, titleOptions);
			// This is kept so the deck view callbacks can hide, reshow or close the dialog.
			_dialogDeckList = deckSelectUIDialog.Dialog;
		}

		/// <summary>
		/// デッキログからデッキ表示を行う
		/// </summary>
		/// <param name="deck">デッキデータ</param>
		private void ShowDeckViewFromDeckLog(DeckData deck)
		{
			// deck.Format is a key of the dictionary, because every group, dummy decks included,
			// was built from a dictionary entry.
			var deckLogData = ChatMessageInfo.DeckLogData.GetDeckLogDataByDeckId(_deckLogDataListFormatDict[deck.Format], deck.GetDeckID());

			_chatLogUI.ShowDeckViewByDeckLog(deckLogData,
				() =>
				{
					// ダイアログを閉じる
					if (_dialogDeckList != null)
					{
						// 事前に入力無効の処理も行う
						_dialogDeckList.SetDisp(false);
						// On hide, display is turned off before the object is deactivated, so
						// input is disabled first.
						_dialogDeckList.SetActive(false);
					}
				},
				() =>
				{
					// ダイアログを開く
					if (_dialogDeckList != null)
					{
						// On reopen, the order is reversed: the object is activated first, then
						// displayed.
						_dialogDeckList.SetActive(true);
						_dialogDeckList.SetDisp(true);
					}
				},
				(Format format, Dictionary<Format, List<ChatMessageInfo.DeckLogData>> dictDeckLogList) =>
				{
					// デッキ選択ダイアログを閉じる
					if (_dialogDeckList != null)
					{
						// The dialog is reactivated before Close, and the dictionary is then
						// replaced with the lists the deck view supplies. A new dialog is then
						// built for the given format, but only if a dialog existed.
						_dialogDeckList.SetActive(true);
						_dialogDeckList.Close();

						// デッキログ情報更新
						_deckLogDataListFormatDict = dictDeckLogList;

						// 作成したデッキ後にデッキ選択UIを開く
						CreateDialogDeckList(format);
					}
				});
		}

		/// <summary>
		/// デッキログ一覧情報の更新(ついでにUIダイアログ作成)
		/// </summary>
		/// <param name="deckLogListRotation">ローテーションデッキログ一覧</param>
		/// <param name="deckLogListUnlimited">アンリミデッキログ一覧</param>
		/// <param name="deckLogListPreRotation">プレローテーションデッキログ一覧</param>
		/// <param name="deckLogListCrossover">クロスオーバーデッキログ一覧</param>
		/// <param name="deckLogListMyRotation">マイローテーションデッキログ一覧</param>
		/// <param name="defaultFormat">デフォルト表示フォーマット</param>
		private void UpdateDeckLogListAndCreateDialog(List<ChatMessageInfo.DeckLogData> deckLogListRotation, List<ChatMessageInfo.DeckLogData> deckLogListUnlimited, List<ChatMessageInfo.DeckLogData> deckLogListPreRotation, List<ChatMessageInfo.DeckLogData> deckLogListCrossover,List<ChatMessageInfo.DeckLogData> deckLogListMyRotation, Format defaultFormat)
		{
			// Rotation, Unlimited and PreRotation are always overwritten. Crossover and MyRotation
			// are set only when non-null, so a list stored earlier for either stays in place.
			_deckLogDataListFormatDict[Format.Rotation] = deckLogListRotation;
			_deckLogDataListFormatDict[Format.Unlimited] = deckLogListUnlimited;
			_deckLogDataListFormatDict[Format.PreRotation] = deckLogListPreRotation;

			// クロスオーバーのデッキが存在していればデッキリストへ含める
			if (deckLogListCrossover != null)
			{
				_deckLogDataListFormatDict[Format.Crossover] = deckLogListCrossover;
			}

			if(deckLogListMyRotation != null)
			{
				_deckLogDataListFormatDict[Format.MyRotation] = deckLogListMyRotation;
			}

			// デッキ一覧表示中に作成したデッキ表示から「戻る」をクリックした時はここへ入る
			CreateDialogDeckList(defaultFormat);
		}
	}
}
