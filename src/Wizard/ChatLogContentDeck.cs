/*
 * Builds the chat log entry for a shared deck. SetData passes the message to SetDeckDisplay, which
 * shows either the deck panel or only the closing notice, depending on IsCloseContent. When the
 * entry is open, it fills in the deck list, the class parts and the format widgets. OnInit wires
 * the view button and creates the DeckUI child, which SetDeckDisplay then uses, so OnInit has to
 * have run before any open entry is set. Both the button and a tap on the deck panel open the deck
 * viewer with the deck log data stored by the last SetData. GetSize returns a fixed box for open
 * entries and a size measured from the notice text for closed ones.
 */
using System.Collections;
using System.Collections.Generic;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// デッキ情報.
    /// </summary>
    public class ChatLogContentDeck : ChatLogContentBase
    {
        private const int DECK_UI_DEPTH = 5;

        /// <summary>
        /// Fixed 514x172 box for an open entry; a closed entry is sized from its notice text
        /// instead.
        /// </summary>
        private static readonly Vector2 SIZE_DECK_CONTENT = new Vector2(514, 172);

        [SerializeField]
        private GameObject _deckContentRoot;

        // 通常のClassInfoParts
        [SerializeField]
        private ClassInfoParts _classInfoParts = null;

        // SubClass等で分けたいときに使用
        [SerializeField]
        private ClassInfoParts _classInfoPartsForSubClass = null;

        // フォーマット表示
        [SerializeField]
        private UISprite _formatIconSprite = null;
        [SerializeField]
        private UILabel _formatLabel = null;

        // デッキUI
        [SerializeField]
        private GameObject _deckUIRoot;
        [SerializeField]
        private DeckUI _prefabDeckUI;
        /// <summary>
        /// Instantiated from _prefabDeckUI only once, in OnInit, and reused for every message shown
        /// in this entry.
        /// </summary>
        private DeckUI _deckUI;

        // デッキ詳細を見る
        [SerializeField]
        private UIButton _btnDeckView = null;

        // 終了部のメッセージ
        [SerializeField]
        private ChatLogPartsNotice _noticeUI = null;

        /// <summary>
        /// Deck log of the message on display. It is set only for open entries and cleared to null
        /// at the start of each SetDeckDisplay, and it is what both click paths hand to the deck
        /// viewer.
        /// </summary>
        private ChatMessageInfo.DeckLogData _deckLogData;

        public override void SetData(ChatMessageInfo messageInfo)
        {
            SetDeckDisplay(messageInfo);
        }

        /// <summary>
        /// For closed entries the size is measured on the end label using the closing text, so the
        /// height follows how that text wraps.
        /// </summary>
        public override Vector2 GetSize(ChatMessageInfo messageInfo)
        {
            if (!messageInfo.IsCloseContent)
            {
                return SIZE_DECK_CONTENT;
            }

            return _noticeUI.GetSize(GetNoticeText(true), true);
        }

        protected override void OnInit()
        {
            // Clearing before adding keeps exactly one handler on the button, even if OnInit runs
            // again, so a click plays one sound and opens the viewer once.
            EventDelegate onClick = new EventDelegate(() => { OnClickBtnDeckView(); }); 
            _btnDeckView.onClick.Clear();
            _btnDeckView.onClick.Add(onClick);

            // The null check limits creation of the DeckUI child to the first OnInit call.
            if (_deckUI == null)
            {
                _deckUI = NGUITools.AddChild(_deckUIRoot, _prefabDeckUI.gameObject).GetComponent<DeckUI>();
                // With NGUI's UIDragScrollView on the deck panel, dragging over the deck still
                // scrolls the surrounding chat list.
                NGUITools.AddMissingComponent<UIDragScrollView>(_deckUI.gameObject);
                // A click on the deck panel itself does the same as the view button.
                _deckUI.Initialize((DeckUI deckUI) => { OnClickBtnDeckView(); }, null);
            }
        }

        private void SetDeckDisplay(ChatMessageInfo messageInfo)
        {
            bool isEnd = messageInfo.IsCloseContent;
            // The content root is hidden for closed entries, while the notice stays active in both
            // states and only switches between its end and share labels.
            _deckContentRoot.SetActive(!isEnd);

            _noticeUI.gameObject.SetActive(true);
            _noticeUI.SetText(GetNoticeText(isEnd), isEnd);

            // Reset first, so an entry reused for a closed message does not keep the deck of an
            // earlier open one.
            _deckLogData = null;
            if (!isEnd)
            {
                _deckLogData = messageInfo.DeckInfo;
                DeckData deck = _deckLogData.DeckData;

                // デッキ表示
                _deckUI.UpdateView(new DeckUI.DeckViewData(DeckUI.eViewType.Normal, deck), false, true);
                // クラス表示
                SetViewClass(deck);
                // フォーマット
                SetViewFormat(deck.Format);
            }
        }

        private string GetNoticeText(bool isEnd)
        {
            if (isEnd)
            {
                return Data.SystemText.Get("Guild_Chat_0010");
            }

            return Data.SystemText.Get("Guild_Chat_0009");
        }

        private void SetViewClass(DeckData deck)
        {
            // Exactly one of the two ClassInfoParts is active. Which one is decided by the
            // UseSubClass flag of the deck format's default behaviour.
            ClassCharacterMasterData classData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(deck.GetDeckClassID());
            bool useSubClass = FormatBehaviorManager.GetDefaultBehaviour(deck.Format).UseSubClass;

            _classInfoParts.gameObject.SetActive(!useSubClass);
            _classInfoPartsForSubClass.gameObject.SetActive(useSubClass);

            if (useSubClass)
            {
                // The deck's sub class ID is cast straight to ClanType for the sub-class display.
                CardBasePrm.ClanType clanType = (CardBasePrm.ClanType)deck.GetDeckSubClassID();
                _classInfoPartsForSubClass.InitByCharaPrm(classData, -1, null);
                _classInfoPartsForSubClass.SetSubClass(clanType);
            }
            else
            {
                // Only MyRotation decks pass a class name from the deck as the third argument;
                // every other format passes null.
                if (deck.Format == Format.MyRotation)
                {
                    _classInfoParts.InitByCharaPrm(classData ,-1, deck.GetMyRotationClassName());
                }
                else
                {
                    _classInfoParts.InitByCharaPrm(classData, -1, null);
                }
            }
        }

        private void SetViewFormat(Format format)
        {
            // Both values are always assigned, but a widget whose value is an empty string is
            // hidden.
            string iconName = FormatBehaviorManager.GetDefaultBehaviour(format).SmallIconSpriteName;
            string formatName = FormatBehaviorManager.GetFormatName(format);

            _formatIconSprite.spriteName = iconName;
            _formatLabel.text = formatName;

            _formatIconSprite.gameObject.SetActive(iconName != string.Empty);
            _formatLabel.gameObject.SetActive(formatName != string.Empty);
        }

        /// <summary>
        /// Plays the object's TweenScale forward, waits frame by frame while the left mouse button
        /// stays down, then plays it in reverse. An object without a TweenScale ends the coroutine
        /// at once.
        /// </summary>
        private IEnumerator PushedAnimation(GameObject obj)
        {
            var tween = obj.GetComponent<TweenScale>();
            if (!tween)
            {
                yield break;
            }

            tween.PlayForward();

            while (Input.GetMouseButton(0))
            {
                yield return null;
            }

            tween.PlayReverse();
        }

        private void OnClickBtnDeckView()
        {
            var parent = GameMgr.GetIns().GetSoundMgr();
            parent.PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);

            // Opens the deck viewer with whatever _deckLogData the last SetData left.
            _partsForPlate.DeckView.ShowDeckViewByDeckLog(_deckLogData, null, null, null);
        }

        /// <summary>
        /// Lists the message types this content is built for, here only DECK.
        /// </summary>
        public override List<ChatMessageInfo.eMessageType> ListMessagetType { get; } = new List<ChatMessageInfo.eMessageType>()
        {
            ChatMessageInfo.eMessageType.DECK
        };
    }
}
