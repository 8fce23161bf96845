using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// What the battle does with skills, effects and the side log, sent out so a replay can record
/// it (ReplayRecordManager hooks a NetworkBattleReplayOperationRecorder onto these).
/// </summary>
public partial class OperateMgr
{
    /// <summary>A skill starts and ends working, and its effects start and end playing.</summary>
    public event Action OnSkillProcessStart;
    public event Action OnSkillProcessEnd;
    public event Action OnSkillVfxStart;
    public event Action OnSkillVfxEnd;

    /// <summary>A skill is shown in the side log: its card's log data (card, skill, from the deck, from the hand) and the log line.</summary>
    public event Func<BattleCardBase, SkillBase, bool, bool, JsonData> OnCreateSideLogCardData;
    public event Action<BattleCardBase, SkillBase, bool, bool, bool, bool, JsonData> OnCreateSideLog;

    /// <summary>The side log of a side (true: the player's) is cleared.</summary>
    public event Action<bool> OnClearSideLog;

    /// <summary>The newest battle log row is taken back.</summary>
    public event Action OnRemoveLatestBattleLog;

    /// <summary>A skill attaches another skill to cards.</summary>
    public event Action<SkillCreator.SkillBuildInfo, List<BattleCardBase>, BattleCardBase> OnAttachSkill;

    /// <summary>A skill's effect is made: from its build info (follow the hand, at the targets, add to the last step, when fused) or from a resource path alone.</summary>
    public event Action<SkillCreator.SkillBuildInfo, bool, bool, bool, bool> OnCreateEffect;
    public event Action<string, EffectMgr.EngineType, EffectMgr.MoveType, EffectMgr.TargetType, float> OnCreateEffectWithoutBuildInfo;

    public event Action<BattleCardBase, List<BattleCardBase>> OnShowSkillEffect;
    public event Action<SkillBase, bool> OnSkillInductionEffect;
    public event Action<List<BattleCardBase>> OnShowIndependentEffect;

    /// <summary>Which cards of the two fields can attack changed.</summary>
    public event Action<List<BattleCardBase>, List<BattleCardBase>> OnUpdateAttackableEffect;

    /// <summary>The lasting skill effects of cards changed (with their attack effect, from the record, a can't-attack skill).</summary>
    public event Action<List<BattleCardBase>, bool, bool, bool> OnUpdateSkillEffect;

    public event Action<BattleCardBase, List<BattleCardBase>, CardBasePrm.ClanType, CardBasePrm.TribeInfo> OnChangeAffiliation;
    public event Action<List<BattleCardBase>> OnChangeUnionBurstAndSkyboundArt;
    public event Action<bool> OnShowRepeatSkillEffect;
    public event Action<BattleCardBase, List<BattleCardBase>> OnGiveCantActivateFanfare;
    public event Action<BattleCardBase, List<BattleCardBase>> OnDepriveCantActivateFanfare;
    public event Action<BattleCardBase, List<BattleCardBase>> OnLoseSkill;
    public event Action<BattleCardBase> OnAttachShortageDeckWin;

    /// <summary>A side's leader enters forced vengeance: both sides, whether at turn end, and which side entered.</summary>
    public event Action<BattlePlayerBase, BattlePlayerBase, bool, bool, bool> OnEnterForceBerserk;

    public void CallOnUpdateSkillEffect(List<BattleCardBase> cards, bool updateAttackEffect, bool useRecordAttackEffect, bool isCantAttackSkill)
    {
        if (OnUpdateSkillEffect != null)
        {
            OnUpdateSkillEffect(cards, updateAttackEffect, useRecordAttackEffect, isCantAttackSkill);
        }
    }

    public void CallOnShowSkillEffect(BattleCardBase card, List<BattleCardBase> targetCards)
    {
        if (OnShowSkillEffect != null)
        {
            OnShowSkillEffect(card, targetCards);
        }
    }

    public void CallOnShowRepeatSkillEffect(bool isSelf)
    {
        if (OnShowRepeatSkillEffect != null)
        {
            OnShowRepeatSkillEffect(isSelf);
        }
    }

    /// <summary>The side (isPlayer: the player's) entered forced vengeance outside the turn end.</summary>
    public void CallOnEnterForceBerserk(BattlePlayerBase player, BattlePlayerBase enemy, bool isPlayer)
    {
        if (OnEnterForceBerserk != null)
        {
            OnEnterForceBerserk(player, enemy, false, isPlayer, !isPlayer);
        }
    }
}
