/*
 * Shows one degree entry: the selection item, plus the degree's name and achievement condition,
 * looked up in the master data by the item's key.
 */
using UnityEngine;

namespace Wizard {
    public class DegreeConditionDialog : MonoBehaviour {

        [SerializeField] private FilteringImageSelectionItem _item;
        [SerializeField] private UILabel _nameLabel;
        [SerializeField] private UILabel _conditionLabel;

        public void SetItemData(FilteringImageSelection.ItemData data) {
            if (data == null) { return; }
            _item.SetItemData(data);

            int degreeId;

            // Only keys that parse as an integer degree id fill the labels; otherwise only the
            // item is set.
            if (!int.TryParse(data._key, out degreeId)) { return; }

            var degree = Data.Master.DegreeMgr.Get(degreeId);

            SetNameLabel(degree);
            SetConditionLabel(degree);
        }

        private void SetNameLabel(Degree degree) {
            if (_nameLabel == null) { return; }
            _nameLabel.text = degree._name;
        }

        private void SetConditionLabel(Degree degree) {
            if (_conditionLabel == null) { return; }
            var conditionText = Data.Master.GetDegreeAchievementText(degree._achievementText);

            // An empty condition clears the label instead of showing the prefix on its own.
            if (string.IsNullOrEmpty(conditionText)) {
                _conditionLabel.text = string.Empty;
                return;
            }

            _conditionLabel.SetWrapText(Data.SystemText.Get("Mission_0023") + conditionText);
        }
    }
}
