/*
 * Shows a vote rank over a selected card. It remembers its starting parent, moves under a
 * SelectionItem when linked to a different card and restarts its frame pulse. When unlinked, it
 * returns to the starting parent.
 */
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// SelectionItem に入れ替わりで被せて表示する投票順位付きオブジェクト。
    /// </summary>
    public class SelectionItemSelectedMark : MonoBehaviour
    {
        [SerializeField] private VoteRankIcon _rankIcon;
        [SerializeField] private TweenAlpha _frameTweenAlpha;

        private Transform _initParent; // 初期位置の親
        private CardInfo _linkedCardInfo; // 今被せている対象

        public void Init(int rankIndex)
        {
            // Must be called while the mark is still under its home parent, because DetachFromItem
            // returns it here.
            _initParent = transform.parent;
            _rankIcon.Init(rankIndex);
        }

        public void LinkItem(SelectionItem item)
        {
            // Compares cards, not items, so linking another item that holds the same card does
            // nothing and the pulse keeps running.
            if (_linkedCardInfo != item.LinkedCardInfo)
            {
                _linkedCardInfo = item.LinkedCardInfo;
                AttachToItem(item);
                ResetTween();
            }
        }

        public void UnlinkItem()
        {
            if (_linkedCardInfo != null)
            {
                _linkedCardInfo = null;
                DetachFromItem();
            }
        }

        private void AttachToItem(SelectionItem item)
        {
            NeutralVoteUtility.SetParent(transform, item.SelectedMarkParent);
        }

        private void DetachFromItem()
        {
            NeutralVoteUtility.SetParent(transform, _initParent);
        }

        private void ResetTween()
        {
            _frameTweenAlpha.PlayPingPong();
        }
    }
}
