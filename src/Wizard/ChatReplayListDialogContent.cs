/*
 * Fills one row of the replay list with a replay view and a send button that plays the decide
 * sound and then runs the given action.
 */
using System;
using Cute;
// using Wizard.Sound;  (no such namespace; nothing here used it)
using UnityEngine;

namespace Wizard
{
  public class ChatReplayListDialogContent : MonoBehaviour
  {
    [SerializeField] private ReplayContentView _prefabReplayInfoView = null;
    [SerializeField] private GameObject _rootReplayInfoView = null;
    [SerializeField] private UIButton _btnReplaySend = null;
    
    private ReplayContentView _replayInfoView = null;

    public void SetData(ReplayInfoItem replayInfoItem, Action onClickReplaySend)
    {
      // The replay view is created once per row and reused each time the row is filled again.
      if (_replayInfoView == null)
      {
        _replayInfoView = NGUITools.AddChild(_rootReplayInfoView, _prefabReplayInfoView.gameObject).GetComponent<ReplayContentView>();
      }
      
      _replayInfoView.SetData(replayInfoItem);
      
      // Clearing the old handler keeps a recycled row from sending an earlier replay.
      _btnReplaySend.onClick.Clear();
      _btnReplaySend.onClick.Add(new EventDelegate(() =>
      {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        onClickReplaySend.Call();
      }));
    }
  }
}
