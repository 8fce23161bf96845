/*
 * Builds a fixed set of SelectionItem slots once and reuses them for each page. ChangePageContents
 * links cards to the first slots and hides the rest, and FindItem locates the slot that holds a
 * given card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// 選択画面の1ページ分の要素を並べるクラス
    /// </summary>
    public class SelectionPage : MonoBehaviour
    {
        [SerializeField] private UIGrid _itemGrid;
        [SerializeField] private SelectionItem _itemPrefab;
        [Header("Parameters")]
        [SerializeField] private int _maxItemNum = 8;

        private SelectionItem[] _items;

        public int MaxItemNum => _maxItemNum;

        public void Init(System.Action<CardInfo> itemClickCallback)
        {
            _items = CreateItems(_itemGrid.gameObject, _itemPrefab, MaxItemNum, itemClickCallback);
            _itemGrid.Reposition();
        }
        
        private static SelectionItem[] CreateItems(GameObject parent, SelectionItem prefab, int itemNum, System.Action<CardInfo> clickCallback)
        {
            var items = new SelectionItem[itemNum];
            for (var i = 0; i < itemNum; i++)
            {
                var go = NGUITools.AddChild(parent, prefab.gameObject);
                var item = go.GetComponent<SelectionItem>();
                item.Init(clickCallback);
                items[i] = item;
            }

            return items;
        }
        
        // カードを要素に割り当て、余った要素は非表示にする
        public void ChangePageContents(IReadOnlyList<CardInfo> cardInfos)
        {
            // cardInfos.Count must not exceed the slot count, or _items[i] goes out of range.
            // Example: 3 cards with 8 slots shows slots 0–2 and unlinks and hides slots 3–7.
            var activeItemNum = cardInfos.Count;
            for (var i = 0; i < activeItemNum; i++)
            {
                var item = _items[i];
                item.LinkCard(cardInfos[i]);
                item.gameObject.SetActive(true);
            }

            for (var i = activeItemNum; i < _items.Count(); i++)
            {
                var item = _items[i];
                item.UnlinkCard();
                item.gameObject.SetActive(false);
            }
        }

        // カードが割り当てられている要素を返す
        public SelectionItem FindItem(CardInfo cardInfo)
        {
            // Returns null when no slot holds the card; more than one match throws.
            return _items.SingleOrDefault(x => x.LinkedCardInfo == cardInfo);
        }
    }
}
