/*
 * Opening used when a battle resumes before mulligan. The constructor already runs the recovery
 * manager's pre-mulligan restore. Setup then plays the BGM, the recovery opening, the recovered
 * mulligan and the loading end. Setup switches to the mulligan phase itself, so this phase does
 * not rely on the base Update for that.
 */
using Wizard.Battle.Recovery;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class RecoveryBeforeMulliganPhase : OpeningPhase
    {
        private readonly IRecoveryManager _recoveryManager;

        public RecoveryBeforeMulliganPhase(IRecoveryManager recoveryManager, BattleManagerBase battleMgr)
            : base(battleMgr)
        {
            _recoveryManager = recoveryManager;
            // Runs at construction, so it runs before Setup builds any of the recovery effects.
            recoveryManager.RecoveryBeforeMulligan();
        }

        public override VfxBase Setup()
        {
            // The arguments are evaluated while the sequence is being built. So ChangePhase and
            // CreateMulliganPhase are called now, not when the sequence plays, and the effect
            // ChangePhase returns is the last step.
            return SequentialVfxPlayer.Create(
                InstantVfx.Create(() =>
                {
                    _battleMgr.BackGround.PlayBgm();
                }),
                new RecoveryOpeningBeforeMulliganVfx(_battleMgr.BackGround),
                _recoveryManager.RecoveryMulligan(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy),
                new BattleLoadingEndVfx(_battleMgr),
                _battleMgr.ChangePhase(_battleMgr.PhaseCreator.CreateMulliganPhase())
            );
        }

        public override VfxBase Teardown()
        {
            // Only the single-battle recovery manager turns its temp file into the recovery file.
            // The record manager's temp path is then cleared. That line casts the global manager
            // to SingleBattleMgr and its record manager to SingleBattleRecoveryRecordManager.
            if (_recoveryManager is SingleBattleRecoveryManager)
            {
                ((SingleBattleRecoveryManager)_recoveryManager).CreateRecoveryFileFromTempFile();
                ((SingleBattleRecoveryRecordManager)((SingleBattleMgr)BattleManagerBase.GetIns()).ContentsCreator.RecoveryRecordManager).ClearRecoderTempFilePath();
            }

            return base.Teardown();
        }
    }
}
