/*
 * Stops target cards from activating fanfares of the type set in the option, which defaults to
 * "all". It adds a buff to each card and reverses both on Stop or when the card loses the skill.
 * Each container entry stores the type used at grant time, and Stop hands that stored type back to
 * the deprive call. Class cards have their class buff refreshed on both grant and removal. After
 * either direction, both players' hand costs are updated as part of the returned effect.
 */
using System.Collections.Generic;
using System.Linq;

public class Skill_cant_activate_fanfare : SkillBase
{
    public Skill_cant_activate_fanfare(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {

    }
    public override Wizard.Battle.View.Vfx.VfxWithLoading Start(CallParameter parameter)
    {
        string type = OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, "all");

        Wizard.Battle.View.Vfx.ParallelVfxPlayer vfx = Wizard.Battle.View.Vfx.ParallelVfxPlayer.Create();

        foreach (var targetCard in parameter.targetCards)
        {
            var vfxBase = targetCard.SkillApplyInformation.GiveCantActivateFanfare(type);

            var buffInfo = AddBuffInfoIfNeeded(targetCard, null);
            // Class cards need their class buff refreshed so the new buff takes effect.
            if(targetCard.IsClass) { UpdateClassBuffIfActive(targetCard); }
            
            // The type is stored in the entry so Stop deprives with the same value that was
            // granted here.
            buffInfoContainer.Add(new BuffInfoContainer(targetCard, buffInfo, -1, type));
            SetOnLoseEvent(targetCard, buffInfo, buffInfoContainer[buffInfoContainer.Count - 1]);
            vfx.Register(vfxBase);
        }

        vfx.Register(Wizard.Battle.View.Vfx.InstantVfx.Create(delegate ()
        {
        }));

        if (IsBattleLog && parameter.targetCards.Count() > 0)
        {
            Wizard.Battle.UI.BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this,
                Wizard.Battle.UI.SkillGainType.CantActivateFanfare);
        }

        Wizard.Battle.View.Vfx.VfxWithLoading returnVfx = CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards);
        // The returned effect runs the skill effect's main part, then the per-card effects, then
        // each player's hand-cost update. The loading part of the skill effect is attached
        // separately below.
        Wizard.Battle.View.Vfx.VfxWithLoadingSequential newVfx = Wizard.Battle.View.Vfx.VfxWithLoadingSequential.Create(returnVfx.MainVfx, vfx,
            SkillPrm.selfBattlePlayer.UpdateHandCardsCost(true), SkillPrm.opponentBattlePlayer.UpdateHandCardsCost(true));

        newVfx.RegisterToLoadingVfx(returnVfx.LoadingVfx);
        return newVfx;
    }

    public override Wizard.Battle.View.Vfx.VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        base.Stop(skillProcessor);
        Wizard.Battle.View.Vfx.ParallelVfxPlayer vfx = Wizard.Battle.View.Vfx.ParallelVfxPlayer.Create();

        // Cards are collected so that one skill-effect update covers all of them after the loop.
        List<BattleCardBase> tempList = new List<BattleCardBase>();
        for (int i = 0; i < buffInfoContainer.Count; ++i)
        {
            var vfxBase = buffInfoContainer[i]._targetCard.SkillApplyInformation.DepriveCantActivateFanfare(buffInfoContainer[i]._stringValue);
            tempList.Add(buffInfoContainer[i]._targetCard);

            buffInfoContainer[i]._targetCard.RemoveBuffInfo(buffInfoContainer[i]._buffInfo);
            if(buffInfoContainer[i]._targetCard.IsClass) { UpdateClassBuffIfActive(buffInfoContainer[i]._targetCard); }

            vfx.Register(vfxBase);
        }

        // Sent before the container is cleared, while every removed card is still listed in
        // tempList.
        CallOnUpdateSkillEffect(tempList, false);
        buffInfoContainer.Clear();

        vfx.Register(SkillPrm.selfBattlePlayer.UpdateHandCardsCost(true));
        vfx.Register(SkillPrm.opponentBattlePlayer.UpdateHandCardsCost(true));

        return Wizard.Battle.View.Vfx.VfxWithLoading.Create(vfx);
    }

    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        // Read once when the handler is attached and captured by the delegate. The attack-by-life
        // handler instead reads its type when the event fires.
        string option_type = OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, "all");

        targetCard.OnLoseSkillOneTime += delegate (SkillBase loseSkill, SkillProcessor skillProcessor, BattleCardBase card)
        {
            card.RemoveBuffInfo(buff);
            // Removes only this card's entry, so a later Stop will not deprive this card a second
            // time.
            buffInfoContainer.Remove(container);
            return card.SkillApplyInformation.ForceDepriveCantActivateFanfare(option_type);
        };
    }
}
