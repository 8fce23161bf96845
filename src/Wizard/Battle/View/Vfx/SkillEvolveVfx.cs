/*
 * Short evolution animation for a card evolved by a skill. The card floats slightly and a flash
 * effect plays behind it. Its stats refresh, the evolve mask is applied, and it spins face-up
 * while its icons are hidden. Unless it evolves on its next attack, the card then falls back down.
 * The flash object comes from `LoadCardEvolveResources`, which is meant to be played first: it
 * loads the flash effect and swaps image, name and frame shader, then returns a getter for the
 * loaded flash object. That getter is passed in here as `getEffectObject`.
 */
using System;
using UnityEngine;
using Wizard.Battle.Resource;
// using Wizard.Battle.View.Vfx.CriManaVfx; (no type of this namespace is used, and none is in the build)

namespace Wizard.Battle.View.Vfx
{
    /// <summary>小技進化ビジュアル</summary>
    public class SkillEvolveVfx : EvolveVfxBase
    {
        private const float TRAIL_TRAJECTORY_ANGLE = 90f;
        /// <summary>
        /// Length of the final turn to face-up (after a 0.2 s delay) and of the wait that follows
        /// hiding the icons.
        /// </summary>
        private const float SPIN_WAIT_TIME = 0.4f;
        /// <summary>
        /// Pause after the flash and after the fall.
        /// </summary>
        private const float FLASH_SKILL_WAIT_TIME = 0.3f;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="card">カード</param>
        /// <param name="resourceMgr">リソースマネージャー</param>
        /// <param name="getEffectObject">進化エフェクトゲームオブジェクト取得</param>
        /// <param name="skillOwnerCard">小技を持つカード</param>
        /// <param name="evolveMeWhenAttack">次攻撃時に進化するかどうか(false=即座に進化)</param>
        public SkillEvolveVfx(BattleCardBase card, IBattleResourceMgr resourceMgr, Func<GameObject> getEffectObject, BattleCardBase skillOwnerCard, bool evolveMeWhenAttack)
        {
            Register(InstantVfx.Create(() => {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BATTLE_EVOLVE_SKILL); //--カセットドスン
            }));
            // Floats, flashes, refreshes stats, masks and spins. The fall step is added only when
            // `evolveMeWhenAttack` is false.
            Register(FloatUpVfx(card));
            Register(TransformationFlashVfx(card, getEffectObject));
            Register(RefreshAttackAndHealthAfterEvolve(card));
            Register(new EvolveUnitMaskCardInPlayVfx(card.BattleCardView, false));
            Register(PostEvolveSpinVfx(card));
            if (!evolveMeWhenAttack)
            {
                Register(FallDownVfx(card));
            }
        }

        /// <summary>
        /// スキル進化を待つ
        /// </summary>
        /// <returns></returns>
        private VfxBase WaitSkillEvolve(BattleCardBase skillOwnerCard)
        {
            return SequentialVfxPlayer.Create(
                InstantVfx.Create(() => {
                    var gameObj = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_4, skillOwnerCard.BattleCardView.GameObject.transform.position).GetGameObjIns();
                    gameObj.ChangeParticleSystemColor(Global.EVOLVE_TRAIL_COLOR_SKILL);
                }),
                WaitVfx.Create(0.5f)
            );
        }

        /// <summary>
        /// スキル進化:カードを少し浮かせる
        /// </summary>
        /// <returns></returns>
        private VfxBase FloatUpVfx(BattleCardBase card)
        {
            return InstantVfx.Create(() => {
                // Only the wrapper moves, not the card object, lifting it to z -0.2 over 0.2 s.
                iTween.MoveTo(card.BattleCardView.CardWrapObject, iTween.Hash("z", -0.2f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
            });
        }

        /// <summary>
        /// スキル進化:カードの後ろのエフェクト
        /// </summary>
        /// <returns></returns>
        private VfxBase TransformationFlashVfx(BattleCardBase card, Func<GameObject> getEffectObject)
        {
            // The position is computed when the effect plays, from the wrapper's current position
            // with z set to -0.22. That is just past the -0.2 the float moved the wrapper to. The
            // effect does not follow the card afterwards.
            var flashEffect = new PlayEffectVfx(getEffectObject,
                () =>
                {
                    var effectPos = card.BattleCardView.CardWrapObject.transform.position;
                    effectPos.z = -0.22f;
                    return effectPos;
                },
                isFollow:false,
                isFollowPosition:false,
                layer: -1);
            var waitGlow = WaitVfx.Create(FLASH_SKILL_WAIT_TIME);
            return SequentialVfxPlayer.Create(flashEffect, waitGlow);
        }

        /// <summary>
        /// スキル進化:カードを表にして、アイコンを非表示にする
        /// </summary>
        /// <returns></returns>
        private VfxBase PostEvolveSpinVfx(BattleCardBase card)
        {
            var spinVfx = InstantVfx.Create(() =>
            {
                // 表にして
                card.BattleCardView.CardWrapObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                iTween.RotateTo(card.BattleCardView.CardWrapObject, iTween.Hash("y", -10f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
                iTween.RotateTo(card.BattleCardView.CardWrapObject, iTween.Hash("y", 0f, "time", SPIN_WAIT_TIME, "delay", 0.2f,
                    "easetype", iTween.EaseType.easeOutQuad));
            });
            // Icon hiding and the spin wait run after the spin is started, so the card keeps
            // turning while they run.
            var thunderEffectTime = SequentialVfxPlayer.Create();
            thunderEffectTime.Register(card.BattleCardView.HideBattleCardIcon());
            thunderEffectTime.Register(WaitVfx.Create(SPIN_WAIT_TIME));
            return SequentialVfxPlayer.Create(spinVfx, thunderEffectTime);
        }

        /// <summary>
        /// スキル進化:カードを落とす
        /// </summary>
        /// <returns></returns>
        private VfxBase FallDownVfx(BattleCardBase card)
        {
            // The wrapper falls, which undoes the float from `FloatUpVfx`.
            var fallBack = new FallToGroundVfx(card.BattleCardView.CardWrapObject);
            var waitShow = WaitVfx.Create(FLASH_SKILL_WAIT_TIME);
            return SequentialVfxPlayer.Create(fallBack, waitShow);
        }

        /// <summary>
        /// 小技持ちカード進化の共通ビジュアル,
        /// <para>進化したカードが盤面で再生する一部ビジュアルを</para>
        /// <para>一番最初に再生してもらう</para>
        /// </summary>
        /// <returns>進化エフェクトゲームオブジェクト取得func</returns>
        public static VfxWith<Func<GameObject>> LoadCardEvolveResources(BattleCardBase evolvedCard, IBattleResourceMgr resourceMgr)
        {
            // Filled in by the load callback. Until the load step has run, the returned getter
            // yields null.
            GameObject flashEffect = null;
            var loadEffect = new WaitLoadEffectVfx("cmn_card_evo_5", e => flashEffect = e);
            var changeImageVfx = new EvolveImageChangeVfx(evolvedCard, resourceMgr);
            var changeEvolveFrame = new SetPostEvolveFrameShaderVfx(evolvedCard);
            // Order is load flash effect, swap image, optional name swap for choice-evolution
            // cards, then the evolve frame shader.
            var evolveResourcesVfx = SequentialVfxPlayer.Create(loadEffect, changeImageVfx);
            if (evolvedCard.IsChoiceEvolutionCard)
            {
                evolveResourcesVfx.Register(new EvolveNameChangeVfx(evolvedCard));
            }
            evolveResourcesVfx.Register(changeEvolveFrame);
            
            return new VfxWith<Func<GameObject>>(evolveResourcesVfx, () => flashEffect);
        }

        private class SetPostEvolveFrameShaderVfx : SequentialVfxPlayer
        {
            public SetPostEvolveFrameShaderVfx(BattleCardBase evolvedCard)
            {
                // 予測時は進化をスキップ
                if ( BattleManagerBase.IsForecast) {
                    // During a forecast, the step is marked finished at once and registers
                    // nothing, so no frame effect is loaded.
                    IsEnd = true;
                    return;
                }
                Register(evolvedCard.BattleCardView.LoadEvolveFrameEffect());
            }
        }
    }
}
