/*
 * Blinking cursor that moves under a vote slot's transform and back to where it started when
 * unlinked.
 */
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class VoteSlotCursor : MonoBehaviour
    {
        [SerializeField]
        private TweenAlpha _twinkleTweenAlpha;

        private Transform _initParent;
        private VoteSlot _linkedSlot;

        public void Init()
        {
            // Must run before LinkSlot or UnlinkSlot, because UnlinkSlot returns the cursor to
            // this parent.
            _initParent = transform.parent;
        }
        
        public void LinkSlot(VoteSlot slot)
        {
            // Linking the same slot again does nothing, so the blink restarts only when the cursor
            // moves to another slot.
            if (_linkedSlot == slot)
                return;
            _linkedSlot = slot;
            AttachToSlot(slot);
            ResetTween();
        }

        public void UnlinkSlot()
        {
            if (_linkedSlot == null)
                return;
            _linkedSlot = null;
            DetachFromSlot();
        }

        private void AttachToSlot(VoteSlot slot)
        {
            NeutralVoteUtility.SetParent(transform, slot.CursorParent);
        }

        private void DetachFromSlot()
        {
            NeutralVoteUtility.SetParent(transform, _initParent);
        }

        private void ResetTween()
        {
            _twinkleTweenAlpha.PlayPingPong(true);
        }
    }
}
