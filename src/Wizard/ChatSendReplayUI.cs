/*
 * Adds a replay share button to chat. Pressing it fetches the replay info and then opens the list
 * dialog built by ChatSendReplayListUI. Confirming a replay there sends its battle id through the
 * chat add-replay API and runs the action given to Init.
 */
using System;
using Cute;
using static Cute.NetworkTask;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Wizard.Data;
using Wizard.Battle;

namespace Wizard
{
  public class ChatSendReplayUI : MonoBehaviour, IChatActionUI
  {
    [SerializeField] private UIButton _buttonReplayShare = null;
    [SerializeField] private ChatReplayListDialog _prefabReplayShareDialog = null;
    [SerializeField] private ChatReplaySendConfirmDialog _prefabReplaySendConfirmDialog = null;
    
    private ChatSendReplayListUI _chatSendReplayListUI = null;
    
    private IChatApiSettings _chatApiSettings = null;
    private ChatConnectController _chatConnectController = null;
    private Action _eventOnSendRepleySuccess = null;
    
    public void Init(IChatSettings chatSettings, ChatConnectController chatConnectController, ChatLogUI chatLogUI, Action actionAddNewChatLogAfterSendChat)
    {
      _chatApiSettings = chatSettings.ApiSettings;
      _chatConnectController = chatConnectController;
      _eventOnSendRepleySuccess = actionAddNewChatLogAfterSendChat;
      
      // The list UI is created on each Init and calls back into OnDecideReplay when a replay is
      // confirmed.
      _chatSendReplayListUI = new ChatSendReplayListUI(_prefabReplayShareDialog, _prefabReplaySendConfirmDialog, OnDecideReplay);
      
      _buttonReplayShare.onClick.Clear();
      _buttonReplayShare.onClick.Add(new EventDelegate(() =>
      {
        OnClickReplayShareButton();
      }));
    }

    private void OnClickReplayShareButton()
    {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

      var task = new ReplayInfoTask();
      _chatConnectController.StartConnectCommon(task, (r) =>
      {
        // The list dialog opens in the task's callback, after the replay info request.
        _chatSendReplayListUI.CreateReplayListDialog();
      }, false);
    }

    private void OnDecideReplay(ReplayInfoItem infoItem)
    {
      var task = new ChatAddReplayTask(_chatApiSettings.ApiChatAddReplay);
      // A replay is shared by its battle id alone.
      task.SetParameter(infoItem.BattleId);
      
      _chatConnectController.StartConnectCommon(task, (code) =>
      {
        _eventOnSendRepleySuccess.Call();
      }, false);
    }
  }
}
