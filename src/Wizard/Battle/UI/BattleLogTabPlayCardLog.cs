/*
 * A played-card log tab that also shows a card counter. When the first item of a log is added, the
 * counter is activated, moved into the log grid and the grid re-sorted. Each added card raises the
 * unit or spell count, and separately the field count. ResetCardCounter hides the counter and
 * re-arms the first-item check.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
    public class BattleLogTabPlayCardLog : BattleLogTabCardLog
    {
        [SerializeField]
        private BattleLogTabPlayCardCounter _cardCounter;

        public override void Show()
        {
            base.Show();

            this.MainPanelTitle.text = Data.SystemText.Get("Battle_0500");
        }

        public override void OnAddItem(BattleCardBase card)
        {
            // Read before the base call so the check uses the flag's value from before this item
            // was added.
            System.Boolean isFirstItem = _firstAddItem;

            base.OnAddItem(card);

            if (isFirstItem)
            {
                this._cardCounter.gameObject.SetActive(true);
                this._cardCounter.transform.SetParent(this.LogGrid.transform);

                //ソートしなおす
                this.SortLogItem();
                ScrollView.ResetPosition();
            }

            // Unit and spell are counted exclusively, but field is checked separately, so a card
            // flagged as both spell and field raises both counts.
            if (card.IsUnit)
            {
                this._cardCounter.AddUnitCount();
            }
            else if (card.IsSpell)
            {
                this._cardCounter.AddSpellCount();
            }

            if (card.IsField)
            {
                this._cardCounter.AddFieldCount();
            }
        }

        public void ResetCardCounter()
        {
            this._cardCounter.ResetCount();
            this._cardCounter.gameObject.SetActive(false);
            this._firstAddItem = true;
        }
    }
}
