/*
 * Shows the chosen replay in the send confirmation dialog by passing the item to its embedded
 * replay view.
 */
using UnityEngine;

namespace Wizard
{
  public class ChatReplaySendConfirmDialog : MonoBehaviour
  {
    [SerializeField] private ReplayContentView _replayInfoView = null;
    
    public void SetData(string ownName, long ownEmblemId, ReplayInfoItem replayInfoItem)
    {
      _replayInfoView.SetData(replayInfoItem);
    }
  }
}
