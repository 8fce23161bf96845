/*
 * Builds the post-vote result list: it adds one VoteResultItem to the grid for each card, in list
 * order, and gives each item its index. The grid is then repositioned and the UI atlas is
 * attached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class AfterView : MonoBehaviour
    {
        [SerializeField] private UIGrid _resultItemGrid;
        [SerializeField] private VoteResultItem _resultItemPrefab;

        public void Init(IReadOnlyList<CardInfo> resultCardInfos)
        {
            CreateResultItems(_resultItemGrid.gameObject, _resultItemPrefab, resultCardInfos);
            // Runs after every child has been added, so the layout includes all items.
            _resultItemGrid.Reposition();

            UIManager.GetInstance().AttachAtlas(gameObject, true);
        }

        /// <summary>
        /// Returns the created items in the same order as the card list, but Init does not use the
        /// array.
        /// </summary>
        private static VoteResultItem[] CreateResultItems(GameObject parent, VoteResultItem prefab, IReadOnlyList<CardInfo> cardInfos)
        {
            var resultItemCount = cardInfos.Count;
            var resultItems = new VoteResultItem[resultItemCount];
            for (var i = 0; i < resultItemCount; i++)
            {
                var item = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<VoteResultItem>();
                item.Init(i, cardInfos[i]);
                resultItems[i] = item;
            }

            return resultItems;
        }
    }
}
