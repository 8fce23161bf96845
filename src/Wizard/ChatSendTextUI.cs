/*
 * Controls the chat text input panel: one button toggles it open or closed with an animation, and
 * a send button passes the entered text to the given action. Only the PC input field is used, and
 * the mobile one is hidden. Newlines are stripped from the text on submit and on deselect.
 */
using System;
using Cute;
using TMPro;
// using Wizard.Sound;  (no such namespace; nothing here used it)
using UnityEngine;

namespace Wizard
{
  public class ChatSendTextUI : MonoBehaviour
  {
    [SerializeField] private UIButton _buttonStartInput = null;
    [SerializeField] private ChatOpenCloseAnimation _uiOpenCloseAnimation = null;
    [SerializeField] private UIButton _buttonSendMessage = null;
    
    [SerializeField] private UIInputWizard _uiInputPC = null;
    [SerializeField] private UIInputWizard _uiInputMobile = null;
    private UIInputWizard _uiInput = null;
    
    private Action<ChatOpenCloseAnimation> _onCloseInputUI = null;

    public bool IsOpen => _uiOpenCloseAnimation.IsOpen;

    public void Init(Action<string> onSendTextMessage, Action<ChatOpenCloseAnimation> onOpenInputUI, Action<ChatOpenCloseAnimation> onCloseStampListUI)
    {
      _uiInput = _uiInputPC;
      _uiInputMobile.gameObject.SetActive(false);
      
      _uiOpenCloseAnimation.Init(false);
      _onCloseInputUI = onCloseStampListUI;
      
      _buttonStartInput.onClick.Clear();
      _buttonStartInput.onClick.Add(new EventDelegate(() =>
      {
        _uiOpenCloseAnimation.ToggleStateAndStartAnimation();

        if (_uiOpenCloseAnimation.IsOpen)
        {
          // Selecting the input gives it focus as soon as the panel opens.
          UICamera.selectedObject = _uiInput.gameObject;
          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
          
          onOpenInputUI.Call(_uiOpenCloseAnimation);
        }
        else
        {
          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
          _onCloseInputUI.Call(_uiOpenCloseAnimation);
        }
      }));

      _uiInput.onSubmit.Clear();
      _uiInput.onSubmit.Add(new EventDelegate(() =>
      {
        _uiInput.value = _uiInput.value.Replace("\n", "");
      }));

      _uiInput.onDeselect.Clear();
      _uiInput.onDeselect.Add(new EventDelegate(() =>
      {
        _uiInput.value = _uiInput.value.Replace("\n", "");
      }));

      _buttonSendMessage.onClick.Clear();
      _buttonSendMessage.onClick.Add(new EventDelegate(() =>
      {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        
        // Empty text is not sent, though the button sound has already played. Sent text stays in
        // the field, since nothing here clears it on send.
        if (_uiInput.value == string.Empty)
        {
          return;
        }
        
        onSendTextMessage.Call(_uiInput.value);
      }));
    }
    
    public void CloseInputUI(bool isClearText, Action onAnimationEndCallBack = null)
    {
      // Returns before clearing, so a closed panel keeps its text even when isClearText is true.
      if (!IsOpen)
      {
        return;
      }
      
      if (isClearText)
      {
        _uiInput.value = string.Empty;
      }
      
      _uiOpenCloseAnimation.StartCloseAnimation(onAnimationEndCallBack);
      
      // The close callback is called right after the animation is started, while
      // onAnimationEndCallBack goes to the animation itself.
      _onCloseInputUI.Call(_uiOpenCloseAnimation);
    }
  }
}
