using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A skill that lets cards evolve without spending evolve points: the card it names (or, with
/// no target card, every card its filter accepts).
/// </summary>
public class NotConsumeEpModifierInfo
{
    public SkillBase Skill { get; private set; }

    public BattleCardBase TargetCard { get; private set; }

    private readonly Func<BattleCardBase, bool> _filter;

    public NotConsumeEpModifierInfo(SkillBase skill, BattleCardBase targetCard, Func<BattleCardBase, bool> filter = null)
    {
        Skill = skill;
        TargetCard = targetCard;
        _filter = filter;
    }

    public bool CheckNotConsumedCard(BattleCardBase card)
    {
        if (card == null || (TargetCard != null && TargetCard != card))
            return false;
        return _filter == null || _filter(card);
    }
}

/// <summary>
/// A card of the hand picked as an ingredient of a fusion.
/// </summary>
public class FusionIngredientInfo
{
    public BattleCardBase Card { get; private set; }

    public FusionIngredientInfo(BattleCardBase card)
    {
        Card = card;
    }
}

/// <summary>
/// The parameter modifiers, the protections that keep their own count, the play locks and the
/// replay's rebuilding of the card's abilities.
/// </summary>
public partial class SkillApplyInformation
{
    private int _cantAtkAll, _untouchable, _independent, _damageCutProtection, _reflectionClass;

    public List<ICardOffenseModifier> OffenseModifierList { get; } = new List<ICardOffenseModifier>();
    public List<ICardLifeModifier> LifeModifierList { get; } = new List<ICardLifeModifier>();
    public List<ICardUnionBurstCountModifier> UnionBurstCountModifierList { get; } = new List<ICardUnionBurstCountModifier>();
    public List<ICardSkyboundArtCountModifier> SkyboundArtCountModifierList { get; } = new List<ICardSkyboundArtCountModifier>();
    public List<ICardSuperSkyboundArtCountModifier> SuperSkyboundArtCountModifierList { get; } = new List<ICardSuperSkyboundArtCountModifier>();
    public List<NotConsumeEpModifierInfo> NotConsumeEpModifierInfoList { get; } = new List<NotConsumeEpModifierInfo>();
    public List<FusionIngredientInfo> FusionIngredients { get; } = new List<FusionIngredientInfo>();

    /// <summary>The buffs that keep this card from being attacked.</summary>
    public List<BuffInfo> NotBeAttackedInfoList { get; } = new List<BuffInfo>();

    /// <summary>Locks on playing cards this leader's skills set; each tells whether it forbids a card.</summary>
    public List<Func<BattleCardBase, bool>> CantPlayFilterList { get; } = new List<Func<BattleCardBase, bool>>();

    /// <summary>Skills on this leader that forbid playing spells.</summary>
    public int CantPlaySpellCount { get; set; }

    public bool IsShortageDeckWin { get; set; }
    public bool IsSkillCantAtkAll { get { return _cantAtkAll > 0; } }
    public bool IsUntouchable { get { return _untouchable > 0; } }
    public bool IsIndependent { get { return _independent > 0; } }
    public bool IsDamageCutProtection { get { return _damageCutProtection > 0; } }
    public bool IsReflectionClass { get { return _reflectionClass > 0; } }
    public int CantActivateFanfareUnitCount { get { return CantActivateFanfareTypes.Count(t => t == "unit"); } }
    public int ForceBerserkCount { get; private set; }

    /// <summary>The count of the card's induction (the number shown on it); set by the replay.</summary>
    public int InductionNumber { get; private set; }

    /// <summary>Set while the card's lasting skill effects are hidden.</summary>
    public bool IsSkillEffectStopped { get; private set; }

    public event Func<bool, VfxBase> OnGiveCombatValueModifire;

    private int _attractSkillTarget;

    /// <summary>The opponent's skills that pick a target must pick this card.</summary>
    public bool IsAttractSkillTarget { get { return _attractSkillTarget > 0; } }

    public VfxBase GiveAttractSkillTarget() { _attractSkillTarget++; return Done(); }
    public VfxBase DepriveAttractSkillTarget() { _attractSkillTarget = Down(_attractSkillTarget); return Done(); }

    public bool HasCantPlaySpellFilter()
    {
        return CantPlaySpellCount > 0;
    }

    public bool IsCantPlay(BattleCardBase card, BattleCardBase.CHECK_CONDITION_MUTATIONSKILL_TYPE type)
    {
        return card != null && ((card.IsSpell && CantPlaySpellCount > 0) || CantPlayFilterList.Any(f => f(card)));
    }

    /// <summary>
    /// Stops the lasting effects the card shows for its abilities (guard, sneak, untouchable,
    /// not-be-attacked). An evolving card keeps its status icons (killer, drain) and gets the
    /// effects back with AllSkillEffectRestart; a card that leaves (destroyed, banished,
    /// returned, or a leader's end) loses its icons too.
    /// </summary>
    public VfxBase AllSkillEffectStop(bool isEvolve = false, bool isDestroy = false, bool isBanish = false, bool isReturn = false)
    {
        IsSkillEffectStopped = true;
        var creator = _card.VfxCreator;
        if (creator == null)
            return Done();
        var vfx = SequentialVfxPlayer.Create();
        if (IsGuard) vfx.Register(creator.CreateGuardStop());
        if (IsSneak) vfx.Register(creator.CreateSneakStop());
        if (IsUntouchable) vfx.Register(creator.CreateUntouchableStop());
        if (NotBeAttackedInfoList.Count > 0) vfx.Register(creator.CreateNotBeAttackedStop());
        if (!isEvolve || isDestroy || isBanish || isReturn)
        {
            if (IsKiller) vfx.Register(creator.CreateKillerStop());
            if (IsDrain) vfx.Register(creator.CreateDrainStop());
        }
        return vfx;
    }

    /// <summary>Starts again the lasting effects AllSkillEffectStop stopped, for the abilities the card still has.</summary>
    public VfxBase AllSkillEffectRestart()
    {
        IsSkillEffectStopped = false;
        var creator = _card.VfxCreator;
        if (creator == null)
            return Done();
        var vfx = SequentialVfxPlayer.Create();
        if (IsGuard) vfx.Register(creator.CreateGuardStart());
        if (IsSneak) vfx.Register(creator.CreateSneakStart());
        if (IsUntouchable) vfx.Register(creator.CreateUntouchableStart());
        if (NotBeAttackedInfoList.Count > 0) vfx.Register(creator.CreateNotBeAttackedStart());
        return vfx;
    }

    /// <summary>
    /// The replay does not run skills: each ability the record lists is held once, the others not.
    /// </summary>
    public VfxBase UpdateAllSkillEffectInReplay(List<int> inplaySkillEffectList, int inductionNumber, bool isEvolve = false, bool isRecovery = false)
    {
        var list = inplaySkillEffectList ?? new List<int>();
        Func<NetworkBattleReceiver.ReplayInplaySkillEffectType, int> has = t => list.Contains((int)t) ? 1 : 0;
        _guard = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.Guard);
        _sneak = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.Sneak);
        _cantAtkAll = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.CantAtkAll);
        _untouchable = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.Untouchable);
        _indestructible = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.Indestructible);
        _killer = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.Killer);
        _drain = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.Drain);
        _damageCutProtection = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.DamageCutProtection);
        _independent = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.Independent);
        _reflectionClass = has(NetworkBattleReceiver.ReplayInplaySkillEffectType.ReflectionClass);
        NotBeAttackedInfoList.Clear();
        if (has(NetworkBattleReceiver.ReplayInplaySkillEffectType.NotBeAttacked) > 0)
            NotBeAttackedInfoList.Add(new BuffInfo(null, _card, _card));
        InductionNumber = inductionNumber;
        return Done();
    }
}
