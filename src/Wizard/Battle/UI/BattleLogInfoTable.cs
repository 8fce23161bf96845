/*
 * A table layout that, around each layout pass, resets the open buttons of the listed rows to
 * their default height, lets the base table lay out, then raises the buttons again.
 */
using System.Collections.Generic;

namespace Wizard.Battle.UI
{
    public class BattleLogInfoTable : UITable
    {
        // ボタン付きのアイテムのリスト
        public List<BattleLogInfoItem> LogItemWithButtonList = new List<BattleLogInfoItem>();

        public override void Reposition()
        {
            for (int i = 0; i < this.LogItemWithButtonList.Count; i++)
            {
                LogItemWithButtonList[i].ResetButtonPosition();
            }

            base.Reposition();

            for (int i = 0; i < this.LogItemWithButtonList.Count; i++)
            {
                LogItemWithButtonList[i].AdjustButtonPosition();
            }
        }
    }
}
