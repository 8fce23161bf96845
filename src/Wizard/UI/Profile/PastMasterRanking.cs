// using EventBannerSystem;  (no such namespace; nothing here used it)
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// シーズン毎の過去履歴controller.
    /// </summary>
    public class PastMasterRanking : MonoBehaviour
    {
        /// <summary>
        /// 過去ランキング履歴の子要素となるprefab.
        /// </summary>
        [SerializeField]
        private PastMasterRankingItem _partsItem;

        /// <summary>
        /// 過去ランキング履歴が格納されたUIScrollView.
        /// </summary>
        [SerializeField]
        private UIScrollView _scrollView;

        /// <summary>
        /// Awake.
        /// </summary>
        private void Awake()
        {
            // The item template stays hidden; Init activates each clone it makes.
            _partsItem.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// 過去ランキング開いているか.
        /// </summary>
        public bool IsOpened { get; private set; }
        
        /// <summary>
        /// Initialize.
        /// </summary>
        public void Init(Format inFormat)
        {
            // Histories are looked up by the format's integer value, the same indexing MasterMenu
            // uses.
            var masterRankingHistory = Data.RankingMasterMyHistories[(int)inFormat];
            var histories = masterRankingHistory.rankingHistories;
            
            // Entry 0 is the latest season, which MasterMenu shows itself, so one item is made for
            // each entry from index 1 on.
            for (var i = 1; i < histories.Count; i++)
            {
                var history = histories[i];
                var item = NGUITools.AddChild(_scrollView.gameObject, _partsItem.gameObject).GetComponent<PastMasterRankingItem>();
                item.gameObject.SetActive(true);
                item.Setup(history);
            }
        }

        /// <summary>
        /// 過去ランキング開く.
        /// </summary>
        public void Open(Format currentFormat)
        {
            // At least two entries are needed for there to be any past season; otherwise a
            // confirmation dialog with the Profile_0025 text is shown instead.
            if (Data.RankingMasterMyHistories[(int)currentFormat].rankingHistories.Count > 1)
            {
                Init(currentFormat);

                // The transform is saved before this object is handed to the dialog and restored
                // when the dialog closes.
                var backup = new TransformBackup();
                backup.Save(this.transform);

                var systemText = Data.SystemText;
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(systemText.Get("Profile_0021"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
                dialog.AddVScrollBar(_scrollView);
                // On close, the items are destroyed so the next Open builds a fresh list. IsOpened
                // is cleared, which re-enables swipes in MasterMenu.Update.
                dialog.OnClose = delegate
                {
                    backup.Restore(this.transform);
                    this.DestroyRankingList();
                    this.gameObject.SetActive(false);
                    IsOpened = false;
                };
                dialog.SetObj(this.gameObject, this.transform.localPosition);

                this.gameObject.SetActive(true);
                // The grid is repositioned and the scroll view reset after activation, so the list
                // starts at the beginning.
                _scrollView.GetComponent<FlexibleGrid>().Reposition();
                _scrollView.ResetPosition();
                IsOpened = true;
            }
            else
            {
                UIManager instance = UIManager.GetInstance();
                instance.CreateConfirmationDialog(Data.SystemText.Get("Profile_0025"));
            }
        }
        
        /// <summary>
        /// 過去ランキングを全て破棄.
        /// </summary>
        private void DestroyRankingList()
        {
            // Without includeInactive, GetComponentsInChildren returns only active items, so an
            // inactive template is not collected.
            var childItems = _scrollView.gameObject.GetComponentsInChildren<PastMasterRankingItem>();
            foreach (var childItem in childItems)
            {
                Destroy(childItem.gameObject);
            }
        }
    }
}
