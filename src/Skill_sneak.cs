/*
 * Gives Sneak to every target card without any duplicate filtering, and records each grant in
 * buffInfoContainer. A grant ends in one of three ways: the card takes damage, the card loses a
 * skill, or Stop clears every remaining record. The first two paths run through handlers on the
 * card; each one removes the buff and the record, so Stop only touches grants that are still
 * active. The give effects play in parallel after the skill's loading effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.Ability.Filter;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_sneak : SkillBase
{
    public Skill_sneak(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var result = ParallelVfxPlayer.Create();

        foreach (var targetCard in parameter.targetCards)
        {
            VfxBase giveVfx = targetCard.SkillApplyInformation.GiveSneak();
            // Each handler captures this per-iteration copy and therefore stays bound to its own
            // card.
            BattleCardBase targetCardByClosure = targetCard;
            BuffInfo buff = AddBuffInfoIfNeeded(targetCard);

            var moveBuffInfo
                = new BuffInfoContainer(targetCardByClosure, buff, -1, "");

            buffInfoContainer.Add(moveBuffInfo);
            SetOnLoseEvent(targetCardByClosure, buff, moveBuffInfo);

            // After damage the card loses Sneak by force, and its record is dropped so that Stop
            // will not deprive it again.
            targetCard.OnAfterAddDamage += delegate
            {
                targetCardByClosure.RemoveBuffInfo(buff);
                buffInfoContainer.Remove(moveBuffInfo);
                return targetCardByClosure.SkillApplyInformation.FourceDepriveSneak();
            };

            result.Register<VfxBase>(giveVfx);
        }

        // Writes a log entry only when there was at least one target.
        if (IsBattleLog && parameter.targetCards.Count() > 0)
        {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.Sneak, 0);
        }

        // The loading effect is registered first, and the parallel give effects run as the main
        // effect.
        var resultWithLoading = VfxWithLoadingSequential.Create();
        resultWithLoading.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        resultWithLoading.RegisterToMainVfx(result);

        return resultWithLoading;
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        base.Stop(skillProcessor);

        var result = ParallelVfxPlayer.Create();
        var targetCards = new List<BattleCardBase>();

        // Walks every record left by Start that neither handler has already removed.
        foreach (BuffInfoContainer moveInfo in buffInfoContainer)
        {
            VfxBase depriveVfx = moveInfo._targetCard.SkillApplyInformation.DepriveSneak();
            targetCards.Add(moveInfo._targetCard);
            moveInfo._targetCard.RemoveBuffInfo(moveInfo._buffInfo);

            result.Register<VfxBase>(depriveVfx);
        }
        CallOnUpdateSkillEffect(targetCards, false);

        // The container is cleared after the loop, so iteration never runs over a modified
        // collection.
        buffInfoContainer.Clear();

        return VfxWithLoading.Create(result);
    }

    /// <summary>
    /// スキルが失われたときのイベントを設定する
    /// </summary>
    /// <param name="targetCard">イベントを設定するカード</param>
    /// <param name="buff">バフの情報</param>
    /// <param name="container">対象のmoveInfo。</param>
    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        // １回限りのイベントなので、カード側のＯｎＬｏｓｅＳｋｉｌｌＯｎｅＴｉｍｅプロパティに登録する。
        // (これにより、このメソッドを呼び出したスキルが消滅しても、スキル側で登録した１回限りのイベントは消滅しない）
        targetCard.OnLoseSkillOneTime += delegate (SkillBase loseSkill, SkillProcessor skillProcessor, BattleCardBase card)
        {
            // Removes the same buff and record as the damage handler does, so whichever event
            // fires first ends the grant.
            card.RemoveBuffInfo(buff);
            buffInfoContainer.Remove(container);
            return card.SkillApplyInformation.FourceDepriveSneak();
        };
    }
}
