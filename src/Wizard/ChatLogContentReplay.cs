/*
 * Builds the chat entry for a shared replay. SetData stores the message and either shows the
 * replay info view or only the closing notice. The info view is instantiated once and given the
 * user, the replay info and a play callback. Pressing play sends a replay-detail request for this
 * message ID. When that connection calls back, playback starts with the stored replay info and the
 * return scene from the chat settings. Open entries have a fixed size; closed ones are measured
 * from the notice text.
 */
using System.Collections.Generic;
using Cute.Network;
using static Wizard.Data;
using UnityEngine;
using Wizard.Replay;

namespace Wizard
{
    /// <summary>
    /// リプレイ情報.
    /// </summary>
    public class ChatLogContentReplay : ChatLogContentBase
    {
        /// <summary>
        /// Fixed 514x156 box for an open entry.
        /// </summary>
        private static readonly Vector2 SIZE_REPLAY_CONTENT = new Vector2(514, 156);

        // 表示する情報
        [SerializeField]
        private ChatReplayInfoView _prefabReplayInfoUI;
        [SerializeField]
        private GameObject _rootReplayInfoUI;

        /// <summary>
        /// Created under _rootReplayInfoUI on the first open entry and reused afterwards.
        /// </summary>
        private ChatReplayInfoView _replayInfoView;

        // メッセージ情報
        private ChatMessageInfo _messageInfo;

        [SerializeField]
        private ChatLogPartsNotice _noticeUI = null;

        public override void SetData(ChatMessageInfo messageInfo)
        {
            _messageInfo = messageInfo;
            SetReplayDisplay(messageInfo);
        }

        public override Vector2 GetSize(ChatMessageInfo messageInfo)
        {
            if (!messageInfo.IsCloseContent)
            {
                return SIZE_REPLAY_CONTENT;
            }

            return _noticeUI.GetSize(GetNoticeText(true), true);
        }

        private void SetReplayDisplay(ChatMessageInfo messageInfo)
        {
            bool isEnd = messageInfo.IsCloseContent;
            // The notice is shown in both states; only the info root follows IsCloseContent.
            _rootReplayInfoUI.SetActive(!isEnd);

            _noticeUI.gameObject.SetActive(true);
            _noticeUI.SetText(GetNoticeText(isEnd), isEnd);

            if (!isEnd)
            {
                SetReplayInfoView();
            }
        }

        private string GetNoticeText(bool isEnd)
        {
            if (isEnd)
            {
                return Data.SystemText.Get("Guild_Chat_0015");
            }

            return Data.SystemText.Get("Guild_Chat_0027");
        }

        private void SetReplayInfoView()
        {
            if (_replayInfoView == null)
            {
                _replayInfoView = NGUITools.AddChild(_rootReplayInfoUI, _prefabReplayInfoUI.gameObject).GetComponent<ChatReplayInfoView>();
            }

            ChatUserInfo user = _messageInfo.UserInfo;
            // The info view calls OnClickBtnPlayReplay when its play button is pressed.
            _replayInfoView.SetData(user, _messageInfo.ReplayInfo, OnClickBtnPlayReplay);
        }

        private void OnClickBtnPlayReplay()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);

            // The request goes to the replay-detail API from the chat settings, with this
            // message's ID as its parameter.
            ChatReplayDetailTask task = new ChatReplayDetailTask(_chatSettings.ApiSettings.ApiChatReplayDetail);
            task.SetParameter(_messageInfo.MessageId);

            _chatConnectCtr.StartConnectCommon(task, (Cute.NetworkTask.ResultCode r) =>
            {
                // The callback does not read the result code it gets. Playback uses the ReplayInfo
                // already in the message and the return scene and parameter from the settings.
                ReplayController.StartPlayReplay(_messageInfo.ReplayInfo, _chatSettings.ReplayBackScene, _chatSettings.ReplayBackSceneParam);
            }, false);
        }

        public override List<ChatMessageInfo.eMessageType> ListMessagetType { get; } = new List<ChatMessageInfo.eMessageType>()
        {
            ChatMessageInfo.eMessageType.REPLAY
        };
    }
}
