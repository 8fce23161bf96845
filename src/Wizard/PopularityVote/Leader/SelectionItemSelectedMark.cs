/*
 * A single marker that follows whichever item is selected. LinkItem reparents it under the item
 * and restarts its frame alpha tween, and UnlinkItem moves it back to the parent it had at Awake.
 * It tracks the linked card info rather than the item, so linking an item that shows the same info
 * does nothing. The deselect button reports that info to the callback.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    /// <summary>
    /// 武将表彰投票 選択用アイテムの選択状態を示すマーク
    /// </summary>
    public class SelectionItemSelectedMark : MonoBehaviour
    {
        [SerializeField]
        private TweenAlpha _frameTweenAlpha;
        [SerializeField]
        private UIButton _deselectButton;
        /// <summary>
        /// Captured in Awake, so this must be the parent the mark should return to when unlinked.
        /// </summary>
        private Transform _initParent;
        private Action<CardInfo> _deselectButtonClickCallback;
        private CardInfo _linkedCardInfo;

        private void Awake()
        {
            _initParent = transform.parent;
            EventDelegate.Set(_deselectButton.onClick, OnClickDeselectButton);
        }

        public void Init(Action<CardInfo> deselectButtonClickCallback)
        {
            _deselectButtonClickCallback = deselectButtonClickCallback;
        }

        public void LinkItem(SelectionItem item)
        {
            // Comparing card infos keeps a relink of the current selection from moving the mark or
            // restarting the tween.
            if (_linkedCardInfo != item.LinkedCardInfo)
            {
                _linkedCardInfo = item.LinkedCardInfo;
                AttachToItem(item);
                ResetTween();
            }
        }

        public void UnlinkItem()
        {
            // Skipping when already unlinked avoids a redundant reparent to the home parent.
            if (_linkedCardInfo != null)
            {
                _linkedCardInfo = null;
                DetachFromItem();
            }
        }

        private void AttachToItem(SelectionItem item)
        {
            LeaderVoteUtility.SetParent(transform, item.SelectedMarkParent);
        }

        private void DetachFromItem()
        {
            LeaderVoteUtility.SetParent(transform, _initParent);
        }

        private void ResetTween()
        {
            _frameTweenAlpha.PlayPingPong(false);
        }

        private void OnClickDeselectButton()
        {
            _deselectButtonClickCallback.Call(_linkedCardInfo);
        }
    }
}
