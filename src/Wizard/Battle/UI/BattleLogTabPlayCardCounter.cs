/*
 * Keeps three running totals of played cards (units, spells and fields) and writes each into its
 * label whenever it changes. Totals only go up until ResetCount sets all three to zero and
 * rewrites every label.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
    public class BattleLogTabPlayCardCounter : MonoBehaviour
    {
        #region inspector settings
        [SerializeField]
        private UILabel _unitCountLabel;

        [SerializeField]
        private UILabel _spellCountLabel;

        [SerializeField]
        private UILabel _fieldCountLabel;
        #endregion

        private int _unitCount;

        private int _spellCount;

        private int _fieldCount;


        public void AddUnitCount()
        {
            _unitCount++;
            this._unitCountLabel.text = this._unitCount.ToString();
        }

        public void AddSpellCount()
        {
            _spellCount++;
            this._spellCountLabel.text = this._spellCount.ToString();
        }
        
        public void AddFieldCount()
        {
            _fieldCount++;
            this._fieldCountLabel.text = this._fieldCount.ToString();
        }

        /// <summary>
        /// Labels are rewritten here too, so they show 0 right after a reset instead of the old
        /// totals.
        /// </summary>
        public void ResetCount()
        {
            _unitCount = 0;
            _spellCount = 0;
            _fieldCount = 0;
            this._unitCountLabel.text = this._unitCount.ToString();
            this._spellCountLabel.text = this._spellCount.ToString();
            this._fieldCountLabel.text = this._fieldCount.ToString();
        }
    }
}
