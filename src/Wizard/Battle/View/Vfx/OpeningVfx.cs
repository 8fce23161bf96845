/*
 * Builds three opening sequences, each of which queues its steps in order through the inherited
 * Register. DefaultOpeningVfx pans the field. It then runs the versus and character-panel visuals
 * alongside a delayed voice, and finally places both hands. MidBattleOpeningVfx first waits for
 * both skin assets to load. It then fades in, starts the BGM and runs the same versus and voice
 * block. RecoveryOpeningBeforeMulliganVfx only waits for the same two assets and shows the
 * recovery character panel.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View.Voice;
using Wizard.GeneralUi.View;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// デフォルトの開闘演出
    /// MIシリーズで先行実装してた仕様でいうとFirst Version
    /// </summary>
    public class DefaultOpeningVfx : OpeningVfx
    {
        public DefaultOpeningVfx(BackGroundBase backGround) : base(backGround)
        {
        }

        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {
            // OpenningLogStep is set again by the last step, so a log still showing this value
            // means the hand-placement step has not run yet.
            OpenningLogStep = "DefaultOpeningVfx";
            this.Register(new OpeningFieldPanVfx(playerClass, enemyClass, _backGround));
            // There are two branches: versus followed by the character panel, and a
            // VOICE_WAIT_TIME delay followed by the voice. They run together, so the voice starts
            // part way into the visuals, and the block ends only when both branches have ended.
            this.Register(ParallelVfxPlayer.Create(
                SequentialVfxPlayer.Create(
                    new OpeningVersusVfx(),
                    new OpeningShowCharacterPanelVfx()),
                SequentialVfxPlayer.Create(
                    WaitVfx.Create(VOICE_WAIT_TIME),
                    new OpeningVoiceVfx(playerClass, enemyClass))
            ));

            this.Register(InstantVfx.Create(() =>
            {
                // Both hands are positioned only after the versus and voice block has been
                // registered ahead of this step.
                playerClass.SelfBattlePlayer.HandControl.SetHandPosition();
                enemyClass.SelfBattlePlayer.HandControl.SetHandPosition();
                OpenningLogStep = "DefaultOpeningVfx2";
            }));
        }
    }


    /// <summary>
    /// 増戦開闘演出
    /// </summary>
    public class MidBattleOpeningVfx : OpeningVfx
    {
        public MidBattleOpeningVfx(BackGroundBase backGround) : base(backGround)
        {
        }

        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {
            var playerId = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
            // The "00" format pads to at least two digits: skin 3 becomes "03", and 12 stays "12".
            var playerSkin = playerId.ToString("00");
            var enemySkin = GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00");
            // The player and enemy character base assets are waited on before the fade-in, so the
            // panels shown later have their resources ready.
            this.Register(new WaitLoadResourceVfx(
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerSkin, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));  
            this.Register(new WaitLoadResourceVfx(
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemySkin, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));            
            this.Register(InstantVfx.Create(() =>
            {
                UIManager.GetInstance().CreatFadeOpen(null);
            }));
            this.Register(InstantVfx.Create(() =>
            {
                _backGround.PlayBgm();
            }));
            this.Register(ParallelVfxPlayer.Create(
                SequentialVfxPlayer.Create(
                     new OpeningVersusVfx(),
                    new OpeningShowCharacterPanelVfx()),
                SequentialVfxPlayer.Create(
                    WaitVfx.Create(VOICE_WAIT_TIME),
                    new OpeningVoiceVfx(playerClass, enemyClass))
            ));
        }
    }

    public class RecoveryOpeningBeforeMulliganVfx : OpeningVfx
    {
        public RecoveryOpeningBeforeMulliganVfx(BackGroundBase backGround) : base(backGround)
        {            
        }

        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {
            var playerId = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
            var playerSkin = playerId.ToString("00");
            var enemySkin = GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00");
            this.Register(new WaitLoadResourceVfx(
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerSkin, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
            this.Register(new WaitLoadResourceVfx(
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemySkin, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));

            // Unlike the other two openings, there is no fade, BGM or voice here; only the
            // recovery character panel follows the loads.
            this.Register(new RecoveryOpeningShowCharacterPanelVfx());
        }
    }
}
