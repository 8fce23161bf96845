/*
 * Hides a card's side-log entry, waits 0.2 seconds, then removes it through sideLogControl; during
 * recovery or with a null card, nothing is registered.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx {
    public class StopSideLogVfx : SequentialVfxPlayer
    {
        public StopSideLogVfx(BattleCardBase card, SideLogControl sideLogControl, bool isTransformSelect = false)
        {
            if (!BattleManagerBase.GetIns().IsRecovery && !(card == null))
            {
                Register(InstantVfx.Create(delegate
                {
                    sideLogControl.HideLog(card, isTransformSelect);
                }));
                Register(WaitVfx.Create(0.2f));
                Register(InstantVfx.Create(delegate
                {
                    sideLogControl.RemoveLog(card, isTransformSelect);
                }));
            }
        }
    }
}
