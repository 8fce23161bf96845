using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The log area of a chat screen: the messages loaded so far, oldest first, as a column of
    /// ChatLogPlate entries in a scroll view, and the deck view that deck entries open. While the
    /// screen refuses updates (a dialog or the deck view is open), new messages wait and are laid
    /// out once SetEnableUpdateUI is called.
    /// </summary>
    public class ChatLogUI : MonoBehaviour
    {
        /// <summary>What every entry shares: the deck view that deck entries open.</summary>
        public class PartsForPlate
        {
            public ChatDeckView DeckView;
        }

        [SerializeField] private UIScrollView _scrollView = null;
        [SerializeField] private UIPanel _panel = null;
        [SerializeField] private GameObject _logRoot = null;
        [SerializeField] private ChatDeckView _deckView = null;

        //! Gap between two entries.
        private const float PLATE_SPACE = 8f;

        private IChatSettings _chatSettings;
        private ChatConnectController _chatConnectCtr;
        private PartsForPlate _partsForPlate;
        private readonly List<ChatLogPlate> _plateList = new List<ChatLogPlate>();
        private Action _onReachOldest;
        private float _panelBaseHeight;

        /// <summary>Every message loaded, oldest first.</summary>
        public List<ChatMessageInfo> ChatAllLogList { get; private set; } = new List<ChatMessageInfo>();

        /// <summary>False while loaded messages wait to be laid out.</summary>
        public bool IsEnableUpdateUI { get; private set; } = true;

        public void Init(IChatSettings chatSettings, ChatConnectController chatConnectCtr, List<int> stampList)
        {
            _chatSettings = chatSettings;
            _chatConnectCtr = chatConnectCtr;
            _deckView.Init(chatSettings.ApiSettings, chatConnectCtr, CloseChatLogContent);
            _partsForPlate = new PartsForPlate { DeckView = _deckView };
            _panelBaseHeight = _panel.baseClipRegion.w;
            // A log shorter than its view keeps to the view's bottom, where the newest entry lies.
            _scrollView.contentPivot = UIWidget.Pivot.BottomLeft;
            _scrollView.onDragFinished = OnDragFinished;
        }

        /// <summary>
        /// Builds the log from the first page. onReachOldest runs whenever the player scrolls to
        /// the oldest entry; onFinish once the log is laid out, scrolled to the unread message
        /// (or to the newest when unreadMessageId is -1 or not loaded).
        /// </summary>
        public void CreateChatLogView(List<ChatMessageInfo> messageList, Action onReachOldest, Action onFinish, int unreadMessageId)
        {
            _onReachOldest = onReachOldest;
            ClearPlates();
            ChatAllLogList = new List<ChatMessageInfo>(messageList);
            IsEnableUpdateUI = true;
            Layout();
            ResetScrollDefaultPosition(unreadMessageId);
            onFinish.Call();
        }

        /// <summary>
        /// Adds a page: NEW at the bottom, OLD at the top. When the screen refuses updates the
        /// messages are kept and laid out later by SetEnableUpdateUI.
        /// </summary>
        public void AddChatLogView(ChatInfo chatInfo, Chat.eRequestDirection direction, bool isCanUpdateUI, Action onFinish = null)
        {
            var known = new HashSet<int>(ChatAllLogList.Select(m => m.MessageId));
            var added = chatInfo.MessageList.Where(m => !known.Contains(m.MessageId)).ToList();
            if (direction == Chat.eRequestDirection.OLD)
            {
                ChatAllLogList.InsertRange(0, added);
            }
            else
            {
                ChatAllLogList.AddRange(added);
            }
            if (isCanUpdateUI)
            {
                Layout();
            }
            else
            {
                IsEnableUpdateUI = false;
            }
            onFinish.Call();
        }

        /// <summary>Lays out the messages that waited while updates were refused.</summary>
        public void SetEnableUpdateUI()
        {
            IsEnableUpdateUI = true;
            Layout();
        }

        /// <summary>
        /// Scrolls the given message's entry to the view's top as far as the log reaches (entries from it that
        /// fit the view leave the newest at the bottom), or to the newest for -1 or an unknown id.
        /// </summary>
        public void ResetScrollDefaultPosition(int messageId)
        {
            int index = ChatAllLogList.FindIndex(m => m.MessageId == messageId);
            if (index < 0 || ChatAllLogList.Count <= 1)
            {
                MoveNewMessagePosition();
                return;
            }
            _scrollView.ResetPosition();
            Bounds log = _scrollView.bounds;
            float top = NGUIMath.CalculateRelativeWidgetBounds(_scrollView.transform, _plateList[index].transform).max.y;
            _scrollView.SetDragAmount(0f, Mathf.Clamp01((log.max.y - top) / Mathf.Max(1f, log.size.y - _panel.finalClipRegion.w)), false);
            _scrollView.RestrictWithinBounds(true);
        }

        /// <summary>Scrolls to the newest message.</summary>
        public void MoveNewMessagePosition()
        {
            _scrollView.ResetPosition();
            _scrollView.SetDragAmount(0f, 1f, false);
        }

        /// <summary>Shortens the log by the height the opening input area takes.</summary>
        public void ChangeLogViewSizeByInputUIAnimation(ChatOpenCloseAnimation openCloseAnim)
        {
            Vector4 clip = _panel.baseClipRegion;
            float height = Mathf.Max(0f, _panelBaseHeight - openCloseAnim.CurrentHeight);
            _panel.baseClipRegion = new Vector4(clip.x, clip.y - (height - clip.w) / 2f, clip.z, height);
            _scrollView.RestrictWithinBounds(true);
        }

        public bool IsShowDeckView()
        {
            return _deckView.IsShowDeckCardView();
        }

        public void ShowDeckViewByDeckData(DeckData deck, Action onOpen, Action onClose, bool isActiveRedButton, bool isActiveDeckIntroductionObj = true)
        {
            _deckView.ShowDeckViewByDeckData(deck, onOpen, onClose, isActiveRedButton, isActiveDeckIntroductionObj);
        }

        public void ShowDeckViewByDeckLog(ChatMessageInfo.DeckLogData deckLogData, Action onOpen = null, Action onClose = null,
            Action<Format, Dictionary<Format, List<ChatMessageInfo.DeckLogData>>> onDeleteDeckSuccess = null)
        {
            _deckView.ShowDeckViewByDeckLog(deckLogData, onOpen, onClose, onDeleteDeckSuccess);
        }

        public void CloseDeckView()
        {
            _deckView.CloseDeckView();
        }

        /// <summary>Closes the deck view and drops every entry.</summary>
        public void CloseChatLogView()
        {
            CloseDeckView();
            ClearPlates();
            ChatAllLogList.Clear();
        }

        /// <summary>A message whose content went away (a deleted deck): shown as closed.</summary>
        private void CloseChatLogContent(int messageId)
        {
            var message = ChatAllLogList.FirstOrDefault(m => m.MessageId == messageId);
            if (message == null)
            {
                return;
            }
            message.CloseContent();
            Layout();
        }

        private void OnDragFinished()
        {
            // The view is back at the top (its top reaches the log's top): the oldest entry shows.
            Vector4 clip = _panel.finalClipRegion;
            if (clip.y + clip.w / 2f >= _scrollView.bounds.max.y - 1f)
            {
                _onReachOldest.Call();
            }
        }

        /// <summary>One entry per message, top to bottom, each below the previous; a view that showed the newest entry shows the newest again.</summary>
        private void Layout()
        {
            Vector4 clip = _panel.finalClipRegion;
            bool isShowNewest = _scrollView.bounds.min.y >= clip.y - clip.w / 2f - 1f;
            while (_plateList.Count < ChatAllLogList.Count)
            {
                GameObject go = NGUITools.AddChild(_logRoot, _chatSettings.PrefabChatLogPlate.gameObject);
                var plate = go.GetComponent<ChatLogPlate>();
                plate.Init(_chatSettings, _chatConnectCtr, _partsForPlate);
                _plateList.Add(plate);
            }
            while (_plateList.Count > ChatAllLogList.Count)
            {
                Destroy(_plateList[_plateList.Count - 1].gameObject);
                _plateList.RemoveAt(_plateList.Count - 1);
            }
            float y = 0f;
            for (int i = 0; i < ChatAllLogList.Count; i++)
            {
                ChatLogPlate plate = _plateList[i];
                plate.SetData(ChatAllLogList[i]);
                plate.transform.localPosition = new Vector3(0f, -y, 0f);
                if (plate.gameObject.activeSelf)
                {
                    y += plate.Height + PLATE_SPACE;
                }
            }
            _scrollView.InvalidateBounds();
            if (isShowNewest)
            {
                MoveNewMessagePosition();
            }
        }

        private void ClearPlates()
        {
            foreach (var plate in _plateList)
            {
                Destroy(plate.gameObject);
            }
            _plateList.Clear();
        }
    }
}
