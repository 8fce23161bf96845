/*
 * Gives each target card one shared damage modifier built from the skill's options, and takes it
 * back when the skill stops or a target loses its skills. Start reads add_damage or set_damage and
 * builds the modifier. It hands the modifier to every target and records each card with its buff
 * info in buffInfoContainer. Stop walks that container to strip buffs and the modifier, then
 * empties it.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_damage_modifier : SkillBase
{
    private DamageModifier _info;
    public const string AND_TEXT = "_and_";
    public Skill_damage_modifier(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int add_damage = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_damage, 0, true);
        int set_damage = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.set_damage, -1, true);
        string cardType = OptionValue.GetString(SkillFilterCreator.ContentKeyword.card_type, OPTION_NULL);
        // owner is true only when the option is "all" or absent; any other value gives false.
        bool owner = OptionValue.GetString(SkillFilterCreator.ContentKeyword.owner, "all") == "all";
        CardBasePrm.ClanType clan = CardBasePrm.GetClanType(OptionValue.GetString(SkillFilterCreator.ContentKeyword.clan, ""));

        List<BattleCardBase> targetCardList = parameter.targetCards.ToList();
        // add_damage wins when both are set. When neither is set, _info is not reassigned here and
        // keeps its earlier value.
        if (add_damage != 0)
        {
            // The post-increment gives this modifier the manager's current count and bumps it,
            // e.g. count 4 yields id 4 and leaves 5.
            _info = new AddDamageInfo(add_damage, cardType, clan, owner, SkillPrm.selfBattlePlayer.BattleMgr.AllPublishedDamageModifierCount++);
        }
        else if (set_damage != -1)
        {
            _info = new SetDamageInfo(set_damage, cardType, clan, owner, SkillPrm.selfBattlePlayer.BattleMgr.AllPublishedDamageModifierCount++);
        }

        for (int i = 0; i < parameter.targetCards.Count(); i++)
        {
            // Every target receives the same _info instance, so Stop can withdraw it from each
            // card.
            targetCardList[i].SkillApplyInformation.GiveAddDamage(_info);
            // Buff info is requested only when a value was set; otherwise null is stored.
            var buffInfo = add_damage != 0 || set_damage != -1 ? AddBuffInfoIfNeeded(targetCardList[i], null) : null;
            buffInfoContainer.Add(new BuffInfoContainer(targetCardList[i], buffInfo));
            IsActivity = true;
            SetOnLoseEvent(targetCardList[i], null, null);
        }

        VfxWithLoading effect = CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards);

        if (IsBattleLog)
            BattleLogManager.GetInstance().AddLogSkillGain(targetCardList, this, SkillGainType.AddDamage, add_damage);

        return effect;
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        for (int i = 0; i < buffInfoContainer.Count; i++)
        {
            BattleCardBase targetCard = buffInfoContainer[i]._targetCard;

            targetCard.RemoveBuffInfo(buffInfoContainer[i]._buffInfo);
            targetCard.SkillApplyInformation.DepriveAddDamage(_info);
        }
        // Clearing empties the list, so a repeated Stop touches no card.
        buffInfoContainer.Clear();
        return base.Stop(skillProcessor);
    }

    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        // Stop clears every recorded target, not just this card; for a dead card the hook returns
        // an empty effect and stops nothing.
        targetCard.OnLoseSkillOneTime += (loseSkill, skillProcessor, card) =>
        {
            if (card.IsDead)
            {
                return NullVfx.GetInstance();
            }
            return Stop(skillProcessor);
        };
    }
}
