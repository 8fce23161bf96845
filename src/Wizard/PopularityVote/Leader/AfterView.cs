/*
 * Builds a results panel that shows each voted card next to its class. InitCoroutine hides the
 * panel, loads the class background and waits for Create2dCardsCoroutine to build the cards. It
 * then pairs each card with its class id by position, spawns one result item per card and shows
 * the panel again. The asset list handed back by the card builder is kept so that OnDestroy can
 * release it through ResourcesManager.
 */
using System;
using System.Collections;
using System.Linq;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class AfterView : MonoBehaviour
    {
        [SerializeField] private UIPanel _panel;
        [SerializeField] private UITexture _classBgTexture;
        [SerializeField] private UIGrid _resultItemGrid;
        [SerializeField] private VoteResultItem _resultItemPrefab;

        /// <summary>
        /// Null until the card-creation callback has run, so UnloadAssets has to handle an object
        /// destroyed before loading finished.
        /// </summary>
        private System.Collections.Generic.List<string> _loadedAssets;

        private void OnDestroy()
        {
            UnloadAssets();
        }
        
        private void UnloadAssets()
        {
            if (_loadedAssets == null)
                return;
            ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        public IEnumerator InitCoroutine(System.Collections.Generic.IEnumerable<CardInfoWithClassId> resultCardInfos, bool isDisplayPlemiumCard, Action<CardListTemplate> cardClickCallback)
        {
            // The panel stays fully transparent while the items are built, so the half-filled grid
            // is never seen.
            _panel.alpha = 0;
            _classBgTexture.mainTexture = ResourcesManager.LoadObject<Texture>(LeaderVoteUtility.LargeClassBgFetchPath);

            CardWithClassId[] createdCards = null;
            yield return LeaderVoteUtility.Create2dCardsCoroutine(resultCardInfos.Select(x => x.CardInfo), isDisplayPlemiumCard, 1f, cardClickCallback,
                (cards, assets) =>
                {
                    // Pairs by position: the card at index i is assumed to come from the i-th
                    // entry of resultCardInfos, so the builder must return cards in input order.
                    createdCards = resultCardInfos.Select((cardInfo, index) => new CardWithClassId(cardInfo.ClassId, cards[index])).ToArray();
                    _loadedAssets = assets;
                });

            CreateResultItems(_resultItemGrid.gameObject, _resultItemPrefab, createdCards);
            _resultItemGrid.Reposition();
            // Runs after the items are spawned so that the new children get the atlas too.
            UIManager.GetInstance().AttachAtlas(gameObject, true);
            
            _panel.alpha = 1;
        }

        private static VoteResultItem[] CreateResultItems(GameObject parent, VoteResultItem prefab, System.Collections.Generic.IReadOnlyList<CardWithClassId> cards)
        {
            int cardCount = cards.Count;
            var resultItems = new VoteResultItem[cardCount];
            for (var i = 0; i < cardCount; i++)
            {
                var child = NGUITools.AddChild(parent, prefab.gameObject);
                var item = child.GetComponent<VoteResultItem>();
                item.Init(cards[i]);
                resultItems[i] = item;
            }
            return resultItems;
        }
    }
}
