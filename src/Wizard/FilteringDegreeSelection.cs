/*
 * Adapts the image selection to degrees: it supplies the DEGREE favorite kind and a button text
 * id, and reads and writes favorites through Master.DegreeMgr. Clicking an item that can't be
 * selected builds a condition view from a prefab and fills it with that item. That view is then
 * shown in a small OK dialog with its own sorting order and depth.
 */
using System.Collections.Generic;
using UnityEngine;

using static Wizard.Data;
// using Data.Master;  (no such namespace; DegreeMgr below is Master.DegreeMgr)

namespace Wizard{
	public class FilteringDegreeSelection : FilteringImageSelection {
        #region プレハブ
        [Header("Prefabs")]
        [SerializeField]
        private GameObject _degreeConditionDialogPrefab;
        #endregion

        private const int DIALOG_DEPTH = 100;
        /// <summary>
        /// The back view sits one sorting order below the dialog panel so it draws behind it.
        /// </summary>
        private const int DIALOG_SORT_ORDER = 12;
        private const int DIALOG_BACKVIEW_SORT_ORDER = 11;

		// MARK: Member overrides


        protected override FavoriteTask.Kind TaskKind {
            get { return FavoriteTask.Kind.DEGREE; }
        }

        protected override string SelectionButtonTextId {
            get { return "Profile_0048"; }
        }

        protected override void OnClickNonSelectableItem ( FilteringImageSelection.ItemData data ) {
            // if filter not matched
            if (_degreeConditionDialogPrefab == null) { return; }
            
            // If the prefab isn't set, or the instance lacks the condition component, no dialog is
            // shown.
            DegreeConditionDialog degreeCondition = Instantiate(_degreeConditionDialogPrefab, transform).GetComponent<DegreeConditionDialog>();

            if (degreeCondition == null) { return; }

            UIManager.GetInstance().AttachAtlas(degreeCondition.gameObject);

            degreeCondition.SetItemData(data);

            var degreeDialog = UIManager.GetInstance().CreateDialogClose();
            degreeDialog.backView.gameObject.GetComponent<UIPanel>().sortingOrder = DIALOG_BACKVIEW_SORT_ORDER;
            degreeDialog.SetPanelSortingOrder(DIALOG_SORT_ORDER);
            degreeDialog.SetSize(DialogBase.Size.S);
            degreeDialog.SetTitleLabel( SystemText.Get("Profile_0037") );
            degreeDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

            degreeDialog.SetPanelDepth(DIALOG_DEPTH);

            degreeDialog.SetObj(degreeCondition.gameObject);

            // This is applied last, once the condition view is attached to the dialog.
            UIManager.GetInstance().SetLayerRecursive(degreeDialog.transform, degreeDialog.gameObject.layer);
        }

        protected override void UpdateFavoriteFlag( IEnumerable<long> added, IEnumerable<long> removed )
        {
            // Ids are narrowed to int for this manager. Added ids are applied before removed ones,
            // so an id in both lists ends up not favorite.
            foreach ( long item in added ) {
                Master.DegreeMgr.SetFavorite((int)item, true);
            }

            foreach ( long item in removed ) {
                Master.DegreeMgr.SetFavorite((int)item, false);
            }
        }


        protected override IEnumerable<long> GetFavorites()
        {
            return Master.DegreeMgr.GetFavorites();
        }
    } 
}
