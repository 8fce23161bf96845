/*
 * Network form of the spell charge skill. Start runs the base skill and then reports the owner
 * card, its targets and the add list to the owner's battle player. The constructor hooks a
 * skill-end handler, except in watched or replayed battles and for enemy cards the filter matches.
 * When the skill ends with at least one card, that handler queues a RegisterSpellboost action with
 * the network battle manager.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

/// <summary>
/// [呪文チャージ] 対象を(X)ターンの間呪文ブーストEX状態にする。
/// 各ターンに[チャージ]が回復。[マナバースト]が付与される場合は、効果なし。
/// </summary>
public class NetworkSkill_spell_charge : Skill_spell_charge
{
    public NetworkSkill_spell_charge(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
        RegisterSkillEndEvent();
    }

    public override VfxWithLoading Start(SkillBase.CallParameter parameter)
    {
        var backCall = base.Start(parameter);
        SkillPrm.ownerCard.SelfBattlePlayer.CallOnSpellCharge(SkillPrm.ownerCard, _targetCards, _addList);
        return backCall;
    }

    private void RegisterSkillEndEvent()
    {
        if (GameMgr.GetIns().IsWatchBattle || GameMgr.GetIns().IsReplayBattle)
        {
            return;
        }

        //リストに含まれている場合は登録しない
        if (!SkillPrm.ownerCard.IsPlayer && RegisterFilter.IsFilterCard(this))
        {
            return;
        }

        System.Func<SkillBase, List<BattleCardBase>, SkillConditionCheckerOption, SkillProcessor, VfxBase> onSpellChargeEnd =
        (SkillBase localSkill, List<BattleCardBase> localCards, SkillConditionCheckerOption checkerOption, SkillProcessor skillProcessor) =>
        {
            if (localCards.Count() > 0)
            {
                // AddCount and DiffAddCount are read when the skill ends, not when the handler is
                // registered.
                RegisterSpellboost action = new RegisterSpellboost(localCards, localSkill, AddCount, DiffAddCount);
                (BattleManagerBase.GetIns() as NetworkBattleManagerBase).RegisterActionManager.Add(action);
            }

            // The handler always returns the shared empty vfx, whether or not an action was
            // queued.
            return NullVfx.GetInstance();
        };
        OnSkillEnd -= onSpellChargeEnd;
        OnSkillEnd += onSpellChargeEnd;
    }
}
