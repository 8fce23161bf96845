/*
 * Builds a sequential effect chain for one card attacking another. First, an instant step flashes
 * the attacker and spins its wrap object one full turn. Second, a step waits for the chosen attack
 * effect to load. Third, a step creates that effect moving from the attacker toward the target.
 * The effect asset, sound, timing, engine and movement come from the card's own attack parameters,
 * or from fixed defaults when the battle-effect preference is set. The loaded effect passes from
 * the second step to the third through a captured local variable, so the two must run in that
 * order.
 */
using Wizard;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using static Wizard.CardParameter;
using UnityEngine;

public class AttackVfx : SequentialVfxPlayer
{
    #region private

    /// <summary>
    /// Fallback settings, used in place of the card's own attack parameters when the
    /// SHOW_BATTLE_EFFECT preference reads true.
    /// </summary>
    const string INSTANT_ATTACK_EFFECT_PATH = "btl_common_attack_1";
    const string INSTANT_ATTACK_EFFECT_SE = "se_btl_common_attack_1";
    const EffectMgr.EngineType INSTANT_ATTACK_EFFECT_ENGINETYPE = EffectMgr.EngineType.SHURIKEN;
    const EffectMgr.MoveType INSTANT_ATTACK_MOVE_TYPE = EffectMgr.MoveType.DIRECT;
    const float INSTANT_ATTACK_TIME = .1f;
    const float ROTATION_TIME = .5f;
    const float ROTATION_DELAY = .1f;

    #endregion

    #region public

    public AttackVfx(IBattleCardView attackCardView, IBattleCardView attackTargetCardView, bool isPlayer, IBattleResourceMgr resourceMgr)
    {
        // During recovery the constructor returns before registering any step, so playing this
        // instance shows nothing.
        if (BattleManagerBase.GetIns().IsRecovery)
        {
            return;
        }

        this.Register(InstantVfx.Create(() => {
            this.PlayAttackColorFlash(attackCardView);

            // A rotate tween left over from an earlier attack is destroyed and its y angle reset
            // to zero. The new RotateBy then starts from an unrotated card instead of adding to a
            // half-finished spin.
            foreach (var tween in attackCardView.CardWrapObject.GetComponents<iTween>())
            {
                if (tween.type == "rotate")
                {
                    GameObject.DestroyImmediate(tween);
                    var localAngle = attackCardView.CardWrapObject.transform.localEulerAngles;
                    localAngle.y = 0.0f;
                    attackCardView.CardWrapObject.transform.localEulerAngles = localAngle;
                }
            }

            // iTween's RotateBy takes whole turns, so y = 1 is one 360 degree local spin, starting
            // after 0.1 s and lasting 0.5 s.
            iTween.RotateBy(attackCardView.CardWrapObject,
                iTween.Hash(
                "y", 1f,
                "time", ROTATION_TIME,
                "delay", ROTATION_DELAY,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo));
        }));

        // Stays null until the load step's callback assigns it; the attack step reads it
        // afterwards.
        EffectBattle effectBattle = null;

        string effectPath;
        string seName;
        EffectMgr.EngineType engineType;
        float attackTime;
        EffectMgr.MoveType moveType;
        var effectParameter = (AttackEffectParameter) attackCardView.CardInfo.BaseParameter.AtkEffectParameter;
        // The card's own parameters are used only when the preference reads false; when it reads
        // true, the short fixed defaults above apply.
        if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT))
        {
            // Evolved and unevolved forms may differ, so every getter receives the evolution flag.
            var isEvolution = attackCardView.CardInfo.IsEvolution;
            effectPath = effectParameter.GetEffectPath(isEvolution);
            seName = effectParameter.GetSe(isEvolution);
            attackTime = effectParameter.GetTime(isEvolution);
            engineType = effectParameter.GetEffectEnginType(isEvolution);
            moveType = effectParameter.GetMoveType(isEvolution);
        }
        else
        {
            effectPath = INSTANT_ATTACK_EFFECT_PATH;
            seName = INSTANT_ATTACK_EFFECT_SE;
            attackTime = INSTANT_ATTACK_TIME;
            engineType = INSTANT_ATTACK_EFFECT_ENGINETYPE;
            moveType = INSTANT_ATTACK_MOVE_TYPE;
        }

        // Loads the effect and its sound through resourceMgr; the callback stores the loaded
        // effect in effectBattle for the next step.
        this.Register(new SkillBase.WaitEffectLoadVfx(effectPath,
                                                      engineType,
                                                      seName,
                                                      resourceMgr,
                                                      eb => effectBattle = eb));
        // The attack effect is passed as a factory, so it is built when the factory is invoked,
        // after effectBattle has been set. The attacker's position is read once at that point,
        // while the target's position is supplied as a function.
        this.Register(new DelaySetupVfx(() => new AttackEffectBattleVfx(effectBattle,
                                                                        attackCardView,
                                                                        attackCardView.CardWrapObject.transform.position,
                                                                        resourceMgr,
                                                                        () => { return attackTargetCardView.CardWrapObject.transform.position; },
                                                                        moveType,
                                                                        0f,
                                                                        attackTime,
                                                                        isPlayer)));
    }

    #endregion

    /// <summary>
    /// Starts the common card-attack effect at the attacker. A zero-time tween sets the mesh to
    /// pale yellow (1, 1, 0.25). A second tween then fades it back to white over 0.2 s after a 0.1
    /// s delay.
    /// </summary>
    private void PlayAttackColorFlash(IBattleCardView attackCardView)
    {
        GameObject MeshObject = attackCardView.GetCardMeshGameObject();

        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_ATTACK_1,
                    attackCardView.CardWrapObject.transform.position,
                    null);
        iTween.ColorTo(MeshObject,
            iTween.Hash
            (
                "color", new Color(1f, 1f, 0.25f, 1f),
                "time", 0f)
        );
        iTween.ColorTo(MeshObject,
            iTween.Hash
            (
                "color", Color.white,
                "time", 0.2f,
                "delay", 0.1f)
        );
    }
}
