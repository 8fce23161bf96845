/*
 * Builds a picture of the vote results from a base texture plus one VoteResultItem per voted card,
 * each pairing a class icon with a 2D card, laid out by a grid. The picture's camera is exposed
 * through Camera. Card assets loaded for the picture are recorded and released when the object is
 * destroyed.
 */
using static Cute.Toolbox;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Wizard.PopularityVote.Leader
{
    public class TweetImageScene : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera = null;

        [SerializeField]
        private UITexture _baseTexture = null;

        [SerializeField]
        private UIGrid _resultItemGrid = null;

        [SerializeField]
        private VoteResultItem _resultItemPrefab = null;

        /// <summary>
        /// Stays null until card creation finishes. UnloadAssets skips the release while it is
        /// still null.
        /// </summary>
        private List<string> _loadedAssets = null;

        public Camera Camera => _camera;


        private void OnDestroy()
        {
            UnloadAssets();
        }

        private void UnloadAssets()
        {
            if (_loadedAssets == null)
            {
                return;
            }
            ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }


        public IEnumerator InitCoroutine(IEnumerable<CardInfoWithClassId> resultCardInfos, bool isDisplayPlemiumCard)
        {
            _baseTexture.mainTexture = ResourcesManager.LoadObject<Texture>(LeaderVoteUtility.TweetBaseImageFetchPath);

            CardWithClassId[] createdCards = null;

            // createdCards is filled in by the finish callback, and the code below reads it once
            // this yield returns.
            yield return LeaderVoteUtility.Create2dCardsCoroutine(
                cardInfos: resultCardInfos.Select(x => x.CardInfo),
                isDisplayPlemiumCard,
                1.0f,
                null,
                finishCallback: (cards, assets) =>
                {
                    // Cards are matched to class ids by position. With three results, the second
                    // created card gets the second result's class id, so cards must keep the order
                    // of resultCardInfos.
                    createdCards = resultCardInfos
                            .Select((cardInfo, index) => new CardWithClassId(cardInfo.ClassId, cards[index]))
                            .ToArray();
                    _loadedAssets = assets;
                });

            CreateResultItems(_resultItemGrid.gameObject, _resultItemPrefab, createdCards);
            _resultItemGrid.Reposition();
            
            // The atlas and the layer are applied after the items exist, so they reach the new
            // children too.
            UIManager.GetInstance().AttachAtlas(gameObject, true);
            UIManager.GetInstance().SetLayerRecursive(transform, LayerMask.NameToLayer("Default"));
        }

        private static VoteResultItem[] CreateResultItems(GameObject parent, VoteResultItem prefab, IReadOnlyList<CardWithClassId> cards)
        {
            var cardCount = cards.Count;

            var resultItems = new VoteResultItem[cardCount];

            for (var i = 0; i < cardCount; i++)
            {
                var item = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<VoteResultItem>();
                item.Init(cards[i]);

                resultItems[i] = item;
            }

            return resultItems;
        }
    }
}
