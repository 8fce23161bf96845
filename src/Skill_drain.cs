/*
 * Grants drain to each target and takes it away when the skill stops or a target loses its skills.
 * Start shows a drain icon only on cards that lacked drain. It records each card's buff info in
 * buffInfoContainer and hooks the lose-skill event. Stop walks the container to remove drain and
 * buffs, then clears it. A card losing its skills drops only its own entry.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_drain : SkillBase
{
    public Skill_drain(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var vfxPlayer = ParallelVfxPlayer.Create();
        foreach (BattleCardBase target in parameter.targetCards)
        {
            ISkillApplyInformation skillApplyInformation = target.SkillApplyInformation;
            // Checked before GiveDrain, so a card already draining gets no second icon.
            if (!skillApplyInformation.IsDrain)
            {
                vfxPlayer.Register(InstantVfx.Create(() => target.BattleCardView.BattleCardIconAnimations.AddSkillIcon("drain", "battle_notice_status_07", -1)));
            }
            VfxBase giveDrainVfx = skillApplyInformation.GiveDrain();

            // The container is created before the hook, so the hook can remove this exact entry.
            var container = new BuffInfoContainer(target, AddBuffInfoIfNeeded(target, null));
            buffInfoContainer.Add(container);
            SetOnLoseEvent(target, container._buffInfo, container);
            vfxPlayer.Register(giveDrainVfx);
        }

        // An empty target set writes no log entry.
        if (IsBattleLog && parameter.targetCards.Count() > 0)
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.Drain);

        // =============================
        // エフェクト演出
        // =============================

        var effectPlayer = VfxWithLoadingSequential.Create();

        effectPlayer.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        effectPlayer.RegisterToMainVfx(vfxPlayer);

        return effectPlayer;
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        // base.Stop's returned effect is not used; only the drain-removal effects collected below
        // are returned.
        base.Stop(skillProcessor);

        var vfxPlayer = ParallelVfxPlayer.Create();
        List<BattleCardBase> list = new List<BattleCardBase>();
        foreach (var container in buffInfoContainer)
        {
            VfxBase removeDrainVfx = container._targetCard.SkillApplyInformation.DepriveDrain();

            list.Add(container._targetCard);
            container._targetCard.RemoveBuffInfo(container._buffInfo);
            vfxPlayer.Register(removeDrainVfx);

        }
        // The cards gathered in the loop are reported together, once, after all removals.
        CallOnUpdateSkillEffect(list, false);
        buffInfoContainer.Clear();
        return VfxWithLoading.Create(vfxPlayer);
    }


    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        targetCard.OnLoseSkillOneTime += (loseSkill, skillProcessor, card) =>
        {
            // Removing this card's buff and entry keeps a later Stop from depriving its drain
            // again; this path calls FourceDepriveDrain rather than DepriveDrain.
            card.RemoveBuffInfo(buff);
            buffInfoContainer.Remove(container);
            return card.SkillApplyInformation.FourceDepriveDrain();
        };
    }
}
