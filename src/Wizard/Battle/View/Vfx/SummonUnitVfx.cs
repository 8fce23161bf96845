/*
 * Builds the full summon sequence. It can first show a side log through the immediate manager,
 * then run the orb flight, then run camera shake and in-play summon together. In machine mode
 * outside recovery, the wait after sound is set to the base wait time.
 */
using Revengers.Battle;
using Wizard.Battle.Sound;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class SummonUnitVfx : SequentialVfxPlayer
    {
        public SummonUnitVfx(BattleCardBase pickCard, bool isToken, bool playVoice, IBattleResourceMgr resourceMgr, VfxBase summonEffect = null, bool isEvoVoice = false, float voiceWaitTime = -1f, bool isSeSysSummonLandingDuplicateCheck = false)
        {
            // Machine mode is true when either side is AI-controlled or the BrainsMachine flag is
            // set.
            var BrainsMachineMode = BattleManagerBase.GetIns().IsPlayerAI || BattleManagerBase.GetIns().IsEnemyAI || BattleManagerBase.GetIns().IsBrainsMachine;
            // The side log appears only for non-token cards outside recovery, when the side-log
            // setting is on and machine mode is off.
            if (!isToken && !BattleManagerBase.GetIns().IsRecovery && (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_SIDE_LOG) && !BrainsMachineMode))
            {
                // The skill description is read at construction time, not when the step plays.
                string skillDesc = pickCard.GetCardSkillDescription(new BattlePlayerBase.SideLogInfo());
                Register(InstantVfx.Create(() =>
                  {
                  // The side log goes to ImmediateVfxMgr instead of this sequence, so this step
                  // ends without waiting for the log.
                  ImmediateVfxMgr.GetInstance().Register(new ShowSideLogVfx(pickCard, null, pickCard.SelfBattlePlayer.BattleView.GetSideLogControl(false), skillDesc));
              }));
            }

            var parallelVfx = ParallelVfxPlayer.Create();
            if (!isToken && !BattleManagerBase.GetIns().IsRecovery)
            {
                Register(new SummonCardTransformToOrbVfx(pickCard));
                parallelVfx.Register(new SummonCardShakeCameraVfx(pickCard));
            }
            var summonCardInPlayVfx = new SummonCardInPlayVfx(pickCard, playVoice, resourceMgr, summonEffect, isSeSysSummonLandingDuplicateCheck, isEvoVoice, voiceWaitTime);
            // Outside recovery in machine mode, the wait after sound is set to baseWaitTime.
            if (BrainsMachineMode && !BattleManagerBase.GetIns().IsRecovery)
            {
                summonCardInPlayVfx.WaitVfxAfterSound = summonCardInPlayVfx.baseWaitTime;
            }
            parallelVfx.Register(summonCardInPlayVfx);
            Register(parallelVfx);
        }
    }
}
