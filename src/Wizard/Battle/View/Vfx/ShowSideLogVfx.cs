/*
 * Queues a side-log entry for a card's skill: an instant step shows the log, then, for a positive
 * time, a wait and a StopSideLogVfx hide and remove it. Nothing is queued during recovery or while
 * the card is in the deck. In a new-replay battle with replay skill info, the deck flag comes from
 * that info instead of the card.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx {
    public partial class ShowSideLogVfx : SequentialVfxPlayer
    {
        public ShowSideLogVfx(BattleCardBase card, SkillBase skill, SideLogControl sideLogControl, string skillDescription, float time, bool isEvol = false, BattlePlayerBase.SideLogInfo info = null, NetworkBattleReceiver.SideLogSkillInfo newReplaySkillInfo = null)
        {
            BattleManagerBase ins = BattleManagerBase.GetIns();
            bool isInDeck = ((newReplaySkillInfo != null) ? newReplaySkillInfo.IsInDeck : false);
            if (GameMgr.GetIns().IsNewReplayBattle && newReplaySkillInfo != null && newReplaySkillInfo.IsInDeck)
            {
                if (ins.IsRecovery)
                {
                    return;
                }
            }
            else
            {
                isInDeck = card.IsInDeck;
                if (ins.IsRecovery || isInDeck)
                {
                    return;
                }
            }
            if (skillDescription != null)
            {
                WaitVfx waitVfx = WaitVfx.Create(time);
                StopSideLogVfx stopVfx = new StopSideLogVfx(card, sideLogControl);
                string cardName = card.BaseParameter.CardName;
                Register(InstantVfx.Create(delegate
                {
                    // A description equal to system text Battle_0496 on a unit card is replaced,
                    // when the step runs, by that unit's own description built from info.
                    if (((object)card is UnitBattleCard) && skillDescription == Data.SystemText.Get("Battle_0496"))
                    {
                        UnitBattleCard unitBattleCard = (UnitBattleCard)(object)card;
                        skillDescription = unitBattleCard.SkillDescription(info, isEvol: false, null, "");
                    }
                    // If ShowLog returns false, the wait and stop steps are dropped, so nothing
                    // later tries to hide this entry.
                    if (!sideLogControl.ShowLog(card, skill, skillDescription, cardName, isEvol, time == 0f, newReplaySkillInfo))
                    {
                        Remove(waitVfx);
                        Remove(stopVfx);
                    }
                }));
                if (time > 0f)
                {
                    Register(waitVfx);
                    Register(stopVfx);
                }
            }
        }
    }
}
