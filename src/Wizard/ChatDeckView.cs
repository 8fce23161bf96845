/*
 * Shows a deck's card list over the chat and lets the owner of a deck posted in the log delete it.
 * The card detail panel and the deck view are built on first use and reused; each show loads the
 * deck's card assets in a coroutine behind a forced loading indicator, then activates the view and
 * calls onOpen. Closing releases those assets and calls onClose. Deleting asks for confirmation,
 * closes the view, posts through the shared ChatConnectController, and on success removes the log
 * entry and passes back the updated deck lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Cute.Toolbox;

namespace Wizard
{
    using static Cute.Toolbox;
    public class ChatDeckView : MonoBehaviour
    {

        // 他UIを非表示にするために1つ前面に出す値.
        private const int DEPTH_CONFIRM_DIALOG = 100;

        [SerializeField] private GameObject _deckViewPrefab = null;

        // カード詳細UIのプレハブ.
        [SerializeField] private GameObject _cardDetailPrefab = null;

        private GameObject _deckViewObj = null;

        private UICardList _uiCardList = null;

        private GameObject _cardDetailObj;
        private CardDetailUI _cardDetail;

        // 読み込んだカードのファイル名リスト.
        private List<string> _loadCardAssetList = null;

        private IChatApiSettings _chatApiSettings;
        private ChatConnectController _chatConnectCtr;
        private System.Action<int> _actionCloseChatLogContent;

        private System.Action _onOpen;
        private System.Action _onClose;
        private System.Action<Format, Dictionary<Format, List<ChatMessageInfo.DeckLogData>>> _onDeleteDeckSuccess;

        public void Init(
            IChatApiSettings chatApiSettings,
            ChatConnectController chatConnectCtr,
            System.Action<int> actionCloseChatLogContent)
        {
            _chatApiSettings = chatApiSettings;
            _chatConnectCtr = chatConnectCtr;
            _actionCloseChatLogContent = actionCloseChatLogContent;
        }

        public bool IsShowDeckCardView()
        {
            if(_deckViewObj == null)
            {
                return false;
            }

            return _deckViewObj.activeSelf;
        }

        // デッキログからデッキビュー表示(デッキデータ別処理分岐).
        public void ShowDeckViewByDeckLog(
            ChatMessageInfo.DeckLogData deckLogData, 
            System.Action onOpen = null,
            System.Action onClose = null,
            System.Action<Format, Dictionary<Format, List<ChatMessageInfo.DeckLogData>>> onDeleteDeckSuccess = null)
        {
            // Replaced on each show from a deck log; ShowDeckViewByDeckData alone keeps the
            // previous one, and closing does not clear it.
            _onDeleteDeckSuccess = onDeleteDeckSuccess;
            
            // デッキ表示.
            ShowDeckViewByDeckData(deckLogData.DeckData, onOpen, onClose, deckLogData.IsAbleDeleteDeck);

            // 削除(赤) ※他人のデッキなら表示しない.
            if (deckLogData.IsAbleDeleteDeck)
            {
                // The red button is enabled by the call above only for deletable decks, and only
                // they get this handler.
                _uiCardList.SetRedButtonOnClickCallBack(Data.SystemText.Get("Guild_Chat_0034"), () =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                    // 削除ダイアログ創出.
                    CreateConfirmDialogDeleteDeckLog(deckLogData);
                });
            }
        }

        // デッキデータからデッキビュー表示.
        public void ShowDeckViewByDeckData(
            DeckData deck, 
            System.Action onOpen,
            System.Action onClose, 
            bool isActiveRedButton,
            bool isActiveDeckIntroductionObj = true)
        {
            _onOpen = onOpen;
            _onClose = onClose;

            // レイヤー名.
            const string Layer = "Detail";

            // Built once and kept; later shows reuse the same card detail panel and deck view.
            if (_cardDetailObj == null)
            {
                // カード詳細の生成.
                _cardDetailObj = NGUITools.AddChild(gameObject, _cardDetailPrefab);
                _cardDetail = _cardDetailObj.GetComponent<CardDetailUI>();
                _cardDetail.Initialize(LayerMask.NameToLayer(Layer), CardMaster.CardMasterId.Default, null);
                _cardDetailObj.SetActive(false);
            }

            if (_deckViewObj == null)
            {
                _deckViewObj = Instantiate(_deckViewPrefab);
                _uiCardList = _deckViewObj.GetComponent<UICardList>();
                _uiCardList.Init(gameObject, _cardDetail, null, CloseDeckView, Layer, true);
                _deckViewObj.SetActive(false);

            }

            _uiCardList.SetEnableRedButton(isActiveRedButton);

            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            // The QR image is shown exactly when the deck introduction object is hidden.
            StartCoroutine(CardLoadCoroutine(deck, !isActiveDeckIntroductionObj, isActiveDeckIntroductionObj));
        }

        public void CloseDeckView()
        {
            if(!IsShowDeckCardView())
            {
                // Also returns when the view was never built, so a second call or a call before
                // any show does nothing.
                return;
            }

            _deckViewObj.SetActive(false);

            if(_loadCardAssetList != null)
            {
                // Assets loaded for this deck are released on close; CardLoadCoroutine fills the
                // list again on the next show.
                ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                _loadCardAssetList.Clear();
            }

            // onClose runs before both callbacks are cleared, so each show's callbacks fire at
            // most once.
            _onClose.Call();

            _onOpen = null;
            _onClose = null;
        }

        // カードの読み込み.
        private IEnumerator CardLoadCoroutine(DeckData deck, bool showQRCode, bool isActiveDeckIntroductionObj)
        {
            IList<int> cardIdList = deck.GetCardIdList();


            // Old cards are removed first, then only the new deck's assets are loaded before
            // SetDeck.
            _uiCardList.RemoveData();
            _loadCardAssetList = _uiCardList.GetLoadFileList(cardIdList as List<int>);
            yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList));
            _uiCardList.SetDeck(deck);
            _uiCardList.UpdateShortageRedEther();
            _uiCardList.SetShortageCardVisible(_uiCardList.IsEnableShortageCardVisible);

            if (showQRCode)
            {
                _uiCardList.SetQRSmallTexture();
            }

            _uiCardList.SetActiveDeckIntroductionObj(isActiveDeckIntroductionObj);
            // One more frame passes before the view is activated.
            yield return null;

            _deckViewObj.SetActive(true);

            // Closes the forced indicator opened in ShowDeckViewByDeckData; onOpen runs only once
            // the view is active.
            UIManager.GetInstance().closeInSceneCenterLoading(true);

            _onOpen.Call();
        }
        #region <使用してるダイアログ>

        /// <summary>
        /// デッキ削除.
        /// </summary>
        private void CreateConfirmDialogDeleteDeckLog(ChatMessageInfo.DeckLogData deckLogData)
        {
            // デッキ削除の確認ダイアログ.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetTitleLabel(Data.SystemText.Get("Guild_Chat_0035"));
            dialog.SetText(Data.SystemText.Get("Guild_Chat_0036"));
            dialog.SetButtonText(Data.SystemText.Get("Guild_Chat_0037"));
            // 他UIが前に出ないように設定.
            dialog.SetPanelDepth(DEPTH_CONFIRM_DIALOG);

            // Only the red button deletes; cancelling just closes the dialog.
            dialog.onPushButton1 = delegate ()
            {
                DeleteDeckLog(deckLogData.DeckData.Format, deckLogData.MessageId);
            };
        }
        #endregion

        /// <summary>
        /// The view is closed before the request, so its assets are released and onClose runs even
        /// if the delete then fails.
        /// </summary>
        private void DeleteDeckLog(Format format, int messageId)
        {
            // 詳細を閉じて削除処理.
            CloseDeckView();

            var task = new ChatDeleteDeckTask(_chatApiSettings.ApiChatDeleteDeck);
            // The format goes through Data.FormatConvertApi, and the log message ID picks which
            // posted deck to delete.
            task.SetParameter(Data.FormatConvertApi(format), messageId);
            _chatConnectCtr.StartConnectCommon(
                task,
                (r) => {
                    // 削除完了ダイアログ創出.
                    CreateCompleteDialogDeleteDeckLog();
                    // チャットログからMessageIdを削除する.
                    _actionCloseChatLogContent.Call(messageId);
                    // API保存した自身が保存しているデッキリスト更新.
                    _onDeleteDeckSuccess.Call(format, task.DictDeckLogList);
                },
                false);
        }
        
        private void CreateCompleteDialogDeleteDeckLog()
        {
            // 削除完了ダイアログ創出.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetText(Data.SystemText.Get("Guild_Chat_0038"));
            // 他UIが前に出ないように設定.
            dialog.SetPanelDepth(DEPTH_CONFIRM_DIALOG);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }
    }
}
