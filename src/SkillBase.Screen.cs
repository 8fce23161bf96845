using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The skill effects the battle screen loads and plays from an effect path.
/// </summary>
public abstract partial class SkillBase
{
    /// <summary>
    /// Loads an effect (its sound set on it) and hands it on as a battle effect of the engine type.
    /// </summary>
    public class WaitEffectLoadVfx : WaitLoadEffectAndSetSeVfx
    {
        public WaitEffectLoadVfx(string effectPath, EffectMgr.EngineType engineType, string seName, object resourceMgr, Action<EffectBattle> setEffect)
            : base(effectPath, seName, effectObject =>
            {
                var effect = effectObject.GetComponent<EffectBattle>() ?? effectObject.AddComponent<EffectBattle>();
                effect.engineType = engineType;
                effect.ECriAtomSource = effectObject.GetComponent<CriWare.CriAtomSource>();
                effectObject.SetActive(false);
                setEffect(effect);
            })
        {
        }
    }

    /// <summary>
    /// The effect at a path as a skill effect: loading it, then playing it from the start to the
    /// target position (moving as the move type says) after the delay.
    /// </summary>
    public VfxWithLoading CreateSkillEffectFromPath(string effectPath, string sePath, object resourceMgr, EffectMgr.EngineType engineType,
        EffectMgr.MoveType moveType, Func<Vector3> getStartPosition, Func<Vector3> getTargetPosition, float delay, Color color)
    {
        EffectBattle effect = null;
        var loading = new WaitEffectLoadVfx(effectPath, engineType, sePath, resourceMgr, e => effect = e);
        var main = new DelaySetupVfx(() => effect == null ? NullVfx.GetInstance()
            : (VfxBase)new AttackEffectBattleVfx(effect, SkillPrm.ownerCard.BattleCardView, getStartPosition(), resourceMgr as Wizard.Battle.Resource.IBattleResourceMgr,
                getTargetPosition, moveType, delay, 0.5f, SkillPrm.ownerCard.IsPlayer));
        return VfxWithLoading.Create(loading, main);
    }
}
