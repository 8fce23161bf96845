/*
 * Builds the body of the vote-complete dialog. InitCoroutine hides the panel, loads the medium
 * class background, hides the share prompt, creates one 2D card per voted slot through
 * LeaderVoteUtility, wraps each in a VoteResultItem on the grid, and only then makes the panel
 * visible. The asset paths returned with the cards are owned by this object and released as one
 * group when it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class CompleteDialogContents : MonoBehaviour
    {
        [SerializeField] UIPanel _panel;
        [SerializeField] UITexture _classBgTexture;
        [SerializeField] UIGrid _resultItemGrid;
        [SerializeField] VoteResultItem _resultItemPrefab;
        [SerializeField] UITable _textLabelTable;
        [SerializeField] UILabel _letsShareText;

        List<string> _loadedAssets;

        void OnDestroy()
        {
            UnloadAssets();
        }

        /// <summary>
        /// The list is null if card creation never finished; clearing it afterwards means a
        /// repeated call passes an empty list.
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

            SetLetsShareLabel();

            CardWithClassId[] createdCards = null;
            yield return LeaderVoteUtility.Create2dCardsCoroutine(
                cardInfos: resultCardInfos.Select(x => x.CardInfo),
                isPremiumCard: isDisplayPlemiumCard,
                cardColliderScale: 1.0f,
                cardClickCallback: cardClickCallback,
                finishCallback: (cards, assets) =>
                {
                    // cards[index] relies on the cards coming back in the same order and count as
                    // resultCardInfos, e.g. the third slot's class labels the third card.
                    createdCards = resultCardInfos.Select((cardInfo, index) => new CardWithClassId(cardInfo.ClassId, cards[index])).ToArray();
                    _loadedAssets = assets;
                }
            );

            // createdCards is set by the finish callback, which the utility runs at the end of the
            // coroutine awaited above.
            CreateResultItems(_resultItemGrid.gameObject, _resultItemPrefab, createdCards);
            _resultItemGrid.Reposition();

            UIManager.GetInstance().AttachAtlas(gameObject, true);


            _panel.alpha = 1f;
        }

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

        void SetLetsShareLabel()
        {
            // The table is repositioned after the label is hidden so its layout reflects the
            // change.
            _letsShareText.gameObject.SetActive(false);

            _textLabelTable.Reposition();
        }
    }
}
