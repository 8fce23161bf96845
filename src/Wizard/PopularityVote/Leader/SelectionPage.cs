/*
 * Holds a fixed grid of _maxItemNum items created once in Init. ChangePageContents fills the first
 * cards.Count items and hides the rest. Callers must pass at most MaxItemNum cards, because each
 * card is written into _items by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    /// <summary>
    /// 武将表彰投票 選択用ページ
    /// </summary>
    public class SelectionPage : MonoBehaviour
    {
        [Header("Parameters")]
        [SerializeField]
        private int _maxItemNum = 4;
        [SerializeField]
        private UIGrid _itemGrid;
        [SerializeField]
        private SelectionItem _itemPrefab;
        private SelectionItem[] _items;

        public int MaxItemNum => _maxItemNum;

        public void Init(Action<CardInfo> itemClickCallback)
        {
            _items = CreateItems(_itemGrid.gameObject, _itemPrefab, MaxItemNum, itemClickCallback);
            // Lays out the newly added children in the grid.
            _itemGrid.Reposition();
        }

        private static SelectionItem[] CreateItems(GameObject parent, SelectionItem prefab, int itemNum, Action<CardInfo> clickCallback)
        {
            var items = new SelectionItem[itemNum];
            for (var i = 0; i < itemNum; i++)
            {
                var item = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<SelectionItem>();
                item.Init(clickCallback);
                items[i] = item;
            }
            return items;
        }

        public void ChangePageContents(IReadOnlyList<CardWithInfo> cards)
        {
            var cardNum = cards.Count;
            for (var i = 0; i < cardNum; i++)
            {
                var item = _items[i];
                item.LinkCard(cards[i]);
                item.gameObject.SetActive(true);
            }
            // Example: with 4 items and 3 cards, item index 3 is unlinked and hidden.
            for (var i = cardNum; i < MaxItemNum; i++)
            {
                var item = _items[i];
                item.UnlinkCard();
                item.gameObject.SetActive(false);
            }
        }

        public SelectionItem FindItemLinkedCard(CardInfo cardInfo)
        {
            // Hidden items are unlinked, so a non-null info matches only a visible item; returns
            // null when no item holds it.
            return _items.SingleOrDefault(x => x.LinkedCardInfo == cardInfo);
        }
    }
}
