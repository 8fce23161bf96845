using System.Collections.Generic;
using System.Linq;

/// <summary>
/// When a card of a network battle is set up, each of its skills is told how it is to run
/// (NetworkExecutionInfoCreator): skills whose result the other end decides wait for approval,
/// skills whose condition reads hidden zones are checked by the other end, and so on. The kinds of
/// network battle (AI, watch, replay) switch the steps on and off.
/// </summary>
public class NetworkBattleSetupCardEvent
{
    protected readonly BattleManagerBase _battleMgr;
    protected readonly RegisterActionManager _registerActionManager;
    protected NetworkBattleData networkBattleData;
    protected readonly NetworkBattleSetupValidateEvent _networkBattleSetupValidateEvent;

    /// <summary>Skills set up as waiting for the other end's approval.</summary>
    protected readonly List<SkillBase> _unapprovedSkills = new List<SkillBase>();

    public NetworkBattleSetupCardEvent(BattleManagerBase manager, RegisterActionManager registerCardList, NetworkBattleData data)
    {
        _battleMgr = manager;
        _registerActionManager = registerCardList;
        networkBattleData = data;
        _networkBattleSetupValidateEvent = new NetworkBattleSetupValidateEvent();
    }

    public void OverwriteNetworkBattleData(NetworkBattleData data)
    {
        networkBattleData = data;
    }

    /// <summary>Every skill of the card (evolved ones too) is set up.</summary>
    public virtual void SetupCardSkillEvent(BattleCardBase card)
    {
        foreach (var skill in card.Skills)
        {
            SkillEventSetting(card, skill);
        }
    }

    /// <summary>Only the skills before and after evolution get their run info (no checks).</summary>
    protected void SetupPreAndPostEvolutionSkillEvents(BattleCardBase card)
    {
        foreach (var skill in card.Skills)
        {
            var creator = NetworkExecutionInfoCreator.Of(skill);
            SettingReplaceSkillOption(skill, card, creator, !RegisterSkillConditionCheck.DoesSkillUsePrivateCount(skill, true, false));
        }
    }

    protected virtual void SkillEventSetting(BattleCardBase card, SkillBase skill)
    {
        if (skill is Skill_none)
            return;
        var creator = NetworkExecutionInfoCreator.Of(skill);
        SettingConditionValidateCard(skill, card, creator);
        if (IsSettingUnapprovedCard(skill) && !IsNotSettingUnapproved(skill))
        {
            if (RegisterFilter.IsFilterCard(skill) && RegisterFilter.IsFilterCardUnapproved(skill))
                creator.SetUnapproved();
            else if (RegisterValidate.IsValidateCard(skill) && !RegisterValidate.IsOpenMyHandSkill(skill) && !RegisterValidate.IsSendOpenMyCardsSkill(skill))
                creator.SetUnapproved();
            SettingUnapprovedRegisterLotEvent(skill, creator);
        }
        SettingReplaceSkillOption(skill, card, creator, !RegisterSkillConditionCheck.DoesSkillUsePrivateCount(skill, true, false));
        if (!card.IsPlayer)
        {
            SettingBurialRiteSkillPlayOrNotPlay(skill, creator);
            CheckApplySelectFilter(skill, creator);
        }
    }

    /// <summary>Whether the skill's unapproved state is sent to the other end.</summary>
    protected virtual bool IsSendUnapprovedList(SkillBase skill)
    {
        return true;
    }

    /// <summary>Whether the cards' results are validated by the other end.</summary>
    protected virtual bool IsCheckValidateCard()
    {
        return true;
    }

    /// <summary>Whether the card's skill conditions are checked when set up (own cards only).</summary>
    protected virtual bool IsCheckSkillConditionCard(BattleCardBase card)
    {
        return card.IsPlayer;
    }

    protected virtual bool CheckSkillCondition(SkillBase skill)
    {
        return RegisterSkillConditionCheck.IsSkillConditionCheck(skill, skill.SkillPrm.ownerCard.IsPlayer, false);
    }

    public virtual bool IsSettingUnapprovedCard(SkillBase skill)
    {
        return true;
    }

    /// <summary>Whether select skills skip the check of their selection.</summary>
    protected virtual bool IsSetNotCheckSelectSkillCard()
    {
        return false;
    }

    /// <summary>A skill already waiting for approval is not marked again.</summary>
    protected bool IsNotSettingUnapproved(SkillBase skill)
    {
        var creator = skill._executionInfoCreator as NetworkExecutionInfoCreator;
        return creator != null && creator.IsUnapproved;
    }

    /// <summary>Validation and condition checks of the card, as the kind of battle asks.</summary>
    protected void SettingConditionValidateCard(SkillBase skill, BattleCardBase card, NetworkExecutionInfoCreator creator)
    {
        if (creator == null)
            return;
        creator.SetValidateCard(IsCheckValidateCard() && RegisterValidate.IsValidateCard(skill));
        if (IsCheckSkillConditionCard(card) && !CheckSkillCondition(skill))
            creator.SetNotCheckBuriaRiteCondition(false);
        if (IsSetNotCheckSelectSkillCard() && RegisterFilter.IsFilterCard(skill))
            creator.SetApplySelectFilter(false);
    }

    /// <summary>An unapproved skill is listed (sent to the other end when the kind of battle does).</summary>
    protected void SettingUnapprovedRegisterLotEvent(SkillBase skill, NetworkExecutionInfoCreator creator)
    {
        if (creator == null || !creator.IsUnapproved)
            return;
        creator.SetRegisterLot(IsSendUnapprovedList(skill));
        if (!_unapprovedSkills.Contains(skill))
            _unapprovedSkills.Add(skill);
    }

    protected void SettingReplaceSkillOption(SkillBase skill, BattleCardBase card, NetworkExecutionInfoCreator creator, bool isReplace)
    {
        if (creator != null)
            creator.SetReplaceSkillOption(isReplace);
    }

    /// <summary>The opponent's burial rite is played only as the other end tells.</summary>
    protected void SettingBurialRiteSkillPlayOrNotPlay(SkillBase skill, NetworkExecutionInfoCreator creator)
    {
        if (creator != null && NetworkBattleGenericTool.IsBurialRite(skill, false))
            creator.SetNotPlayBurialRite(true);
    }

    /// <summary>The opponent's selection filters are applied from what the other end sends.</summary>
    protected void CheckApplySelectFilter(SkillBase skill, NetworkExecutionInfoCreator creator)
    {
        if (creator != null && RegisterFilter.IsFilterCard(skill))
            creator.SetApplySelectFilter(true);
    }
}

/// <summary>
/// Skills of the opponent that include a validation are kept from playing on their own: they
/// play when the other end's validated result arrives.
/// </summary>
public class NetworkBattleSetupValidateEvent
{
    private readonly List<SkillBase> _notPlaySkills = new List<SkillBase>();

    public void OpponentPlayerIncludedValidateSkillToNotPlay(SkillBase skill)
    {
        if (RegisterValidate.IsValidateCard(skill) && !_notPlaySkills.Contains(skill))
            _notPlaySkills.Add(skill);
    }
}

/// <summary>Against the AI the opponent's skills run on this device: nothing waits for approval.</summary>
public class NetworkAIBattleSetupCardEvent : NetworkBattleSetupCardEvent
{
    public NetworkAIBattleSetupCardEvent(BattleManagerBase manager, RegisterActionManager registerCardList, NetworkBattleData data) : base(manager, registerCardList, data)
    {
    }

    protected override bool IsSendUnapprovedList(SkillBase skill)
    {
        return false;
    }

    protected override bool IsCheckValidateCard()
    {
        return false;
    }

    public override bool IsSettingUnapprovedCard(SkillBase skill)
    {
        return false;
    }
}
