/*
 * A selectable slot on a page. It shows one lent card by reparenting the card's object under its
 * card root, and forwards clicks with the linked card info. LinkCard skips reparenting when the
 * same info is already linked. UnlinkCard only clears the reference and leaves the card object
 * where it is.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    /// <summary>
    /// 武将表彰投票 選択用アイテム
    /// </summary>
    public class SelectionItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject _cardRoot;
        [SerializeField]
        private UIButton _selectButton;
        /// <summary>
        /// Null when unlinked; a click then passes null to the callback.
        /// </summary>
        public CardInfo LinkedCardInfo { get; private set; }
        private Action<CardInfo> _itemClickCallback;
        /// <summary>
        /// The selected mark attaches directly under this item's own transform.
        /// </summary>
        public Transform SelectedMarkParent => transform;

        private void Awake()
        {
            EventDelegate.Set(_selectButton.onClick, OnClickSelectButton);
        }

        public void Init(Action<CardInfo> itemClickCallback)
        {
            _itemClickCallback = itemClickCallback;
        }

        public void LinkCard(CardWithInfo card)
        {
            // Comparing infos keeps a relink with the same card from reparenting it again.
            if (LinkedCardInfo != card.CardInfo)
            {
                LinkedCardInfo = card.CardInfo;
                AttachCard(card.Card);
            }
        }

        public void UnlinkCard()
        {
            if (LinkedCardInfo != null)
            {
                LinkedCardInfo = null;
            }
        }

        private void OnClickSelectButton()
        {
            _itemClickCallback.Call(LinkedCardInfo);
        }

        private void AttachCard(CardListTemplate card)
        {
            LeaderVoteUtility.SetParent(card.transform, _cardRoot.transform);
        }
    }
}
