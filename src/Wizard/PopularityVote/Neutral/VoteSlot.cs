/*
 * One clickable vote slot. It keeps a reference to its VoteSlotInfo and redraws from that info's
 * current card whenever UpdateSlot is called. Clicks report the slot itself to the callback given
 * in Init.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class VoteSlot : MonoBehaviour
    {
        [SerializeField] private UIButton _slotButton;
        [SerializeField] private VoteRankIcon _rankIcon;
        [SerializeField] private CardThumbnail _cardThumbnail;
            
        private Action<VoteSlot> _slotClickCallback;
        
        /// <summary>
        /// The same object the manager changes, so after an insert or eject only UpdateSlot is
        /// needed to show the change.
        /// </summary>
        public VoteSlotInfo LinkedSlotInfo { get; private set; }
        public Transform CursorParent => transform;

        private void Awake()
        {
            EventDelegate.Set(_slotButton.onClick, OnClickSlotButton);
        }
        
        public void Init(VoteSlotInfo slotInfo, Action<VoteSlot> slotClickCallback)
        {
            LinkedSlotInfo = slotInfo;
            _slotClickCallback = slotClickCallback;
            _rankIcon.Init(slotInfo.RankIndex);
        }

        public void UpdateSlot()
        {
            // Init has to run first, because LinkedSlotInfo is null until then.
            SetCardThumbnail(LinkedSlotInfo.CardInfo);
        }

        private void SetCardThumbnail(CardInfo cardInfo)
        {
            // An empty slot (null card) shows the small empty-thumbnail image.
            var path = cardInfo != null
                ? cardInfo.SmallThumbnailFetchPath
                : NeutralVoteUtility.SmallEmptyThumbnailFetchPath;
            
            var texture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(path);
            _cardThumbnail.Init(texture);
        }

        private void OnClickSlotButton()
        {
            _slotClickCallback.Call(this);
        }
    }
}
