/*
 * Fills the vote-confirmation dialog with one VoteResultItem per chosen card, lays them out on the
 * grid and attaches the atlas.
 */
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// 投票内容確認ダイアログのコンテンツを表示するクラス
    /// </summary>
    public class ConfirmDialogContents : MonoBehaviour
    {
        [SerializeField] private UIGrid _resultItemGrid;
        [SerializeField] private VoteResultItem _resultItemPrefab;

        public void Init(System.Collections.Generic.IReadOnlyList<CardInfo> resultCardInfos)
        {
            var _ = CreateResultItems(_resultItemGrid.gameObject, _resultItemPrefab, resultCardInfos);
            // Reposition runs after every child has been added, so the grid arranges all the items
            // in one pass.
            _resultItemGrid.Reposition();

            UIManager.GetInstance().AttachAtlas(gameObject);
        }

        private static VoteResultItem[] CreateResultItems(GameObject parent, VoteResultItem prefab,
            System.Collections.Generic.IReadOnlyList<CardInfo> cardInfos)
        {
            var cardCount = cardInfos.Count;
            var items = new VoteResultItem[cardCount];
            for (var i = 0; i < cardCount; i++)
            {
                var go = NGUITools.AddChild(parent, prefab.gameObject);
                var item = go.GetComponent<VoteResultItem>();
                // i is the card's zero-based position in the list, so the order of resultCardInfos
                // is the order the items are created in.
                item.Init(i, cardInfos[i]);
                items[i] = item;
            }

            return items;
        }
    }
}
