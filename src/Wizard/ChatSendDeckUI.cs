/*
 * Lets the player share one of their custom decks to chat. Pressing the share button fetches the
 * deck list and opens a deck selection dialog limited to custom decks. Choosing a deck opens a
 * confirmation dialog. Confirming sends the deck through the chat add-deck API, closes the
 * selection dialog and runs the action given to Init. The confirmation dialog's second button
 * shows the deck's card list instead.
 */
using System;
using System.Linq;
using Cute;
using static Cute.NetworkTask;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Wizard.Data;
using Wizard.Battle;

namespace Wizard
{
  public class ChatSendDeckUI : MonoBehaviour, IChatActionUI
  {
    private const int DEPTH_DECK_SHARE_CONFIRM_DIALOG = 15;
    
    [SerializeField] private UIButton _buttonDeckShare = null;
    [SerializeField] private DeckDecisionUI _prefabDeckDecisionUI = null;
    
    private DeckSelectUIDialog _deckSelectUIDialog = null;
    
    private IChatApiSettings _chatApiSettings = null;
    private ChatConnectController _chatConnectController = null;
    private Action _eventOnSendDeckSuccess = null;
    
    public void Init(IChatSettings chatSettings, ChatConnectController chatConnectController, ChatLogUI chatLogUI, Action actionAddNewChatLogAfterSendChat)
    {
      _chatApiSettings = chatSettings.ApiSettings;
      _chatConnectController = chatConnectController;
      _eventOnSendDeckSuccess = actionAddNewChatLogAfterSendChat;
      
      _buttonDeckShare.onClick.Clear();
      _buttonDeckShare.onClick.Add(new EventDelegate(() =>
      {
        OnClickDeckShareButton();
      }));
    }
    
    private void OnClickDeckShareButton()
    {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
    
      var task = new DeckMyListTask();
      task.SetParameter(Format.All);
      // The deck list is requested for all formats, and only custom decks are offered for sharing.
      _chatConnectController.StartConnectCommon(task, (result) =>
      {
        var deckGroupListData = task.DeckGroupListData.DeckGroupList
               .Where(deckGroup => deckGroup.AttributeType == DeckAttributeType.CustomDeck)
               .ToList();
        
        // The dialog opens on the format of the last selected deck, except that the avatar format
        // falls back to rotation.
        Format currentFormat = (Format)(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT));
	      if (currentFormat == Format.Avatar)
	      {
		      currentFormat = Format.Rotation;
	      }
        // The format switch type is chosen by priority: an active prerelease comes first, then any
        // crossover deck in the local deck data, then MyRotation being enabled. With none of
        // these, only normal formats are offered.
        DeckSelectUIDialog.eFormatChangeUIType changeType = DeckSelectUIDialog.eFormatChangeUIType.NormalFormatOnly;
        if (Prerelease.Status != Prerelease.STATUS.DISABLED)
        {
          changeType = DeckSelectUIDialog.eFormatChangeUIType.WithPrerotation;
        }
        else if (DeckListUtility.DeckGroupDataBaseClone().Any(deckgroup => deckgroup.DeckFormat == Format.Crossover))
        {
          changeType = DeckSelectUIDialog.eFormatChangeUIType.WithCrossover;
        }
        else if (Data.MyRotationAllInfo.IsMyRotationEnable)
        {
          changeType = DeckSelectUIDialog.eFormatChangeUIType.WithMyRotation;
        }

        // The selection dialog is kept so that confirming a deck can close it.
        _deckSelectUIDialog = DeckSelectUIDialog.Create(Data.SystemText.Get("Guild_Chat_0011"), new DeckGroupListData(deckGroupListData),
                                                currentFormat, changeType, false,
                                                (DialogBase dialogDeckList, DeckData deckData) =>
                                                {
                                                  CreateDeckSelectConfirmDialog(deckData);
                                                },
                                                null);
        
      }, false);
    }

    private void CreateDeckSelectConfirmDialog(DeckData deckData)
    {
      var systemText = Data.SystemText;
      DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
      dialog.SetButtonText(systemText.Get("Common_0004"), systemText.Get("Card_0083"), null);
      dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
      dialog.SetPanelDepth(DEPTH_DECK_SHARE_CONFIRM_DIALOG);
      
      var deckDecisionUI = Instantiate(_prefabDeckDecisionUI);
      deckDecisionUI.SetText(systemText.Get("Guild_Chat_0012"), deckData.GetDeckName());
      deckDecisionUI.SetDeckData(deckData, null);
      dialog.SetObj(deckDecisionUI.gameObject);

      // The second button opens the deck's card list and leaves this dialog open.
      dialog.onPushButton2 = deckDecisionUI.OnClickCreateCardList;
      dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
      dialog.isNotCloseWindowButton2 = true;

      deckDecisionUI.DeckName = deckData.GetDeckName();
      // Confirming sends the deck first and then closes the selection dialog behind this one.
      dialog.onPushButton1 = () =>
      {
        OnDecideDeck(deckData);
        _deckSelectUIDialog.Close();
      };
    }

    
    private void OnDecideDeck(DeckData deckData)
    {
      var task = new ChatAddDeckTask(_chatApiSettings.ApiChatAddDeck);
      // The deck's format is converted to the value the API takes, and the deck is sent with that
      // format and its id.
      int format = Data.FormatConvertApi(deckData.Format);
      int deckId = deckData.GetDeckID();
      task.SetParameter(format, deckId);
      
      _chatConnectController.StartConnectCommon(task, (code) =>
      {
        // Runs the action given to Init as the request's callback.
        _eventOnSendDeckSuccess.Call();
      }, false);
    }
  }
}
