/*
 * Fills the vote-complete dialog. Init builds one VoteResultItem per given card under the grid,
 * lays the grid out, hides the share label and attaches the atlas to the dialog.
 */
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// 投票完了ダイアログのコンテンツを表示するクラス
    /// </summary>
    public class CompleteDialogContents : MonoBehaviour
    {
        [SerializeField] private UIGrid _resultItemGrid;
        [SerializeField] private VoteResultItem _resultItemPrefab;
        [SerializeField] private UITable _textLabelTable;
        [SerializeField] private UILabel _letsShareText;

        public void Init(System.Collections.Generic.IReadOnlyList<CardInfo> resultCardInfos)
        {
            // The returned items are discarded, but each one stays alive as a child of the grid.
            var _ = CreateResultItems(_resultItemGrid.gameObject, _resultItemPrefab, resultCardInfos);
            _resultItemGrid.Reposition();
            
            SetLetsShareLabel();

            UIManager.GetInstance().AttachAtlas(gameObject);
        }
        
        private static VoteResultItem[] CreateResultItems(GameObject parent, VoteResultItem prefab,
            System.Collections.Generic.IReadOnlyList<CardInfo> cardInfos)
        {
            // Each item gets its zero-based position in the list and its card, so list order
            // decides item order. An empty list creates no items.
            var cardCount = cardInfos.Count;
            var items = new VoteResultItem[cardCount];
            for (var i = 0; i < cardCount; i++)
            {
                var go = NGUITools.AddChild(parent, prefab.gameObject);
                var item = go.GetComponent<VoteResultItem>();
                item.Init(i, cardInfos[i]);
                items[i] = item;
            }

            return items;
        }

        private void SetLetsShareLabel()
        {
            // The share label is always hidden here. The table is then repositioned so the
            // remaining labels close the gap it leaves.
            _letsShareText.gameObject.SetActive(false);
            _textLabelTable.Reposition();
        }
    }
}
