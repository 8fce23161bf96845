/*
 * Builds the two dialogs for sharing a replay: a large list of the player's replays and, for a
 * picked replay, a confirmation dialog that shows it. Confirming runs the decide action given to
 * the constructor and closes the list dialog. This class is not a component, so it instantiates
 * its prefabs through UnityEngine.Object.
 */
using System;
using Cute;

namespace Wizard
{
  public class ChatSendReplayListUI
  {
    private const int DEPTH_REPLAY_SHARE_CONFIRM_DIALOG = 15;
    
    private ChatReplayListDialog _prefabReplayShareDialog;
    private ChatReplaySendConfirmDialog _prefabReplaySendConfirmDialog;
    private Action<ReplayInfoItem> _onDecideReplay = null;

    private DialogBase _dialogReplayList = null;

    public ChatSendReplayListUI(ChatReplayListDialog prefabReplayShareDialog, ChatReplaySendConfirmDialog prefabReplaySendConfirmDialog, Action<ReplayInfoItem> onDecideDeck)
    {
      _prefabReplayShareDialog = prefabReplayShareDialog;
      _prefabReplaySendConfirmDialog = prefabReplaySendConfirmDialog;
      _onDecideReplay = onDecideDeck;
    }
    
    public void CreateReplayListDialog()
    {
      _dialogReplayList = UIManager.GetInstance().CreateDialogClose();
      _dialogReplayList.SetSize(DialogBase.Size.XL);
      _dialogReplayList.SetTitleLabel(Data.SystemText.Get("OtherTop_0033"));
      _dialogReplayList.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
      
      var replayListDialog = UnityEngine.Object.Instantiate(_prefabReplayShareDialog);
      _dialogReplayList.SetObj(replayListDialog.gameObject);

      // Lists the replay items held in Data.ReplayInfo; each row's send button opens the
      // confirmation dialog for that item.
      replayListDialog.Init(Data.ReplayInfo.Items, CreateReplaySelectConfirmDialog);
    }
    
    private void CreateReplaySelectConfirmDialog(ReplayInfoItem infoItem)
    {
      DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
      dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
      dialog.SetTitleLabel(Data.SystemText.Get("Guild_Chat_0003"));
      dialog.SetButtonText(Data.SystemText.Get("Guild_Chat_0026"), null, null);
      dialog.SetPanelDepth(DEPTH_REPLAY_SHARE_CONFIRM_DIALOG);
      
      var replayConfirmDialog = UnityEngine.Object.Instantiate(_prefabReplaySendConfirmDialog);
      dialog.SetObj(replayConfirmDialog.gameObject);

      replayConfirmDialog.SetData(PlayerStaticData.UserName, PlayerStaticData.UserEmblemID, infoItem);
      // Closes the most recently created list dialog after handing the item on.
      dialog.onPushButton1 = () =>
      {
        _onDecideReplay.Call(infoItem);
        _dialogReplayList.Close();
      };
    }
  }
}
