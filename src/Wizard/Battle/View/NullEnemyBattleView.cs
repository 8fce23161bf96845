/*
 * Enemy view with no player behind it. The constructor passes null as the player and assigns null
 * hand, in-play and play-queue views, and the overrides here return NullVfx instead of animating,
 * so callers can use it without checks.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
/// <summary>
/// ダミープレイヤービュー
/// 
/// nullオブジェクトデザインパターンにより、エラー防止を目的とする
/// </summary>
public class NullEnemyBattleView : BattleEnemyView
{
    public NullEnemyBattleView()
            : base(null)
    {
        // The views are assigned directly here through the overridden factories below, so the
        // object is usable without Setup.
        HandView = CreateHandView(null);
        InPlayView = new NullInPlayView();
        PlayQueueView = CreatePlayQueueView();
    }

    /// <summary>
    /// カードの対象選択
    /// </summary>
    public override VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
    {
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// 攻撃シーケンス移行用
    /// </summary>
    public override VfxBase PrepareCardsForAttackSequenceVfx(IBattleCardView attackInitiator, IBattleCardView attackTarget)
    {
        return NullVfx.GetInstance();
    }

    protected override HandViewBase CreateHandView(GameObject gameObject)
    {
        return new NullHandView();
    }

    protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
    {
        return new NullInPlayView();
    }

    protected override PlayQueueViewBase CreatePlayQueueView()
    {
        return new NullPlayQueueView(null);
    }

    // 敵プレイヤーのみが行う演出
    public override VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards)
    {
        return NullVfx.GetInstance();
    }
}
}
