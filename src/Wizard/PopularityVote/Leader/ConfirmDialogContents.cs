/*
 * Builds the body of the vote-confirm dialog from the filled slots. InitCoroutine keeps the panel
 * transparent while it loads the medium class background, creates one 2D card per slot via
 * LeaderVoteUtility and adds a VoteResultItem for each on the grid; the panel becomes visible only
 * at the end. The card asset paths come back with the cards, and this object releases them as a
 * group on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class ConfirmDialogContents : MonoBehaviour
    {
        [SerializeField] UIPanel _panel;
        [SerializeField] UITexture _classBgTexture;
        [SerializeField] UIGrid _resultItemGrid;
        [SerializeField] VoteResultItem _resultItemPrefab;

        List<string> _loadedAssets;

        void OnDestroy()
        {
            UnloadAssets();
        }

        /// <summary>
        /// The list is null until the card finish callback runs; after removal it is emptied, so a
        /// second call removes nothing.
        /// </summary>
        void UnloadAssets()
        {
            if (_loadedAssets == null)
            {
                return;
            }
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        public IEnumerator InitCoroutine(IEnumerable<CardInfoWithClassId> resultCardInfos, bool isDisplayPlemiumCard, System.Action<CardListTemplate> cardClickCallback)
        {
            // NOTE: エフェクト・3Dカードの表示が崩れることを防ぐためのコードです。生成が完了するまで表示しない処理に書き換えています。
            _panel.alpha = 0f;

            _classBgTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(
                LeaderVoteUtility.MediumClassBgFetchPath, true, false);

            CardWithClassId[] createdCards = null;
            yield return LeaderVoteUtility.Create2dCardsCoroutine(
                cardInfos: resultCardInfos.Select(x => x.CardInfo),
                isPremiumCard: isDisplayPlemiumCard,
                cardColliderScale: 1.0f,
                cardClickCallback: cardClickCallback,
                finishCallback: (cards, assets) =>
                {
                    // The index pairing assumes the created cards match resultCardInfos in order
                    // and count; resultCardInfos is enumerated again here.
                    createdCards = resultCardInfos.Select((cardInfo, index) => new CardWithClassId(cardInfo.ClassId, cards[index])).ToArray();
                    _loadedAssets = assets;
                }
            );

            CreateResultItems(_resultItemGrid.gameObject, _resultItemPrefab, createdCards);
            _resultItemGrid.Reposition();

            UIManager.GetInstance().AttachAtlas(gameObject, true);

            _panel.alpha = 1f;
        }

        /// <summary>
        /// Instantiates one item per card under parent in card order; with no cards it adds nothing
        /// and returns an empty array.
        /// </summary>
        static VoteResultItem[] CreateResultItems(GameObject parent, VoteResultItem prefab, IReadOnlyList<CardWithClassId> cards)
        {
            var count = cards.Count;
            var resultItems = new VoteResultItem[count];
            for (int i = 0; i < count; i++)
            {
                var itemObject = NGUITools.AddChild(parent, prefab.gameObject);
                var resultItem = itemObject.GetComponent<VoteResultItem>();
                resultItems[i] = resultItem;

                resultItem.Init(cards[i]);
            }
            return resultItems;
        }
    }
}
