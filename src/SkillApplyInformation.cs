/*
 * Keeps one card's abilities as counters, lists and flags: Give adds a grant, Deprive takes one
 * away (never below zero), and the Fource/Force variants drop every grant at once. Each of these
 * returns the shared empty effect from Done, so callers can treat them as effects. Rush joins a
 * list of RushInfo with an evolve flag that ResetOnTurnEnd clears, and ModifyDamage runs incoming
 * damage through the stored set and add modifiers.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The abilities skills have given one card, kept as grant counts so that two skills granting
/// the same ability need two removals. The effects returned are empty: a screen shows the icons
/// from the card's state.
/// </summary>
public partial class SkillApplyInformation : ISkillApplyInformation
{
    private readonly BattleCardBase _card;
    /// <summary>
    /// Each counter holds the number of grants still in force; the matching Is property only tests
    /// whether it is above zero.
    /// </summary>
    private int _drain, _quick, _guard, _sneak, _killer, _indestructible, _cantAttack, _notBeDebuffed;
    private bool _evolveRush;
    private bool _isTrigger;

    public List<RushInfo> RushInfo { get; private set; }
    public List<string> AttackByLifeTypes { get; private set; }
    public List<string> CantActivateFanfareTypes { get; private set; }
    public List<DamageModifier> DamageModifierList { get; private set; }

    public bool IsDrain { get { return _drain > 0; } }
    /// <summary>
    /// Rush stays on while any RushInfo remains or the evolve flag is set, so removing every
    /// RushInfo still leaves evolve rush until ResetOnTurnEnd.
    /// </summary>
    public bool IsRush { get { return RushInfo.Count > 0 || _evolveRush; } }
    public bool IsQuick { get { return _quick > 0; } }
    public bool IsGuard { get { return _guard > 0; } }
    public bool IsSneak { get { return _sneak > 0; } }
    public bool IsKiller { get { return _killer > 0; } }
    public bool IsIndestructible { get { return _indestructible > 0; } }
    public bool IsCantAttack { get { return _cantAttack > 0; } }
    public bool IsNotBeDebuffed { get { return _notBeDebuffed > 0; } }
    public bool IsBanishByDestroy { get; set; }
    public bool IsDestroyByBanish { get; set; }
    public bool IsForceBerserk { get; set; }
    public bool IsForceWrath { get; set; }
    public bool IsTrigger { get { return _isTrigger; } }
    public int WhiteRitualCount { get; private set; }

    public SkillApplyInformation(BattleCardBase card)
    {
        _card = card;
        RushInfo = new List<RushInfo>();
        AttackByLifeTypes = new List<string>();
        CantActivateFanfareTypes = new List<string>();
        DamageModifierList = new List<DamageModifier>();
    }

    private static VfxBase Done()
    {
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// Keeps counts from going negative, so an extra Deprive does nothing: 2 becomes 1, 1 becomes
    /// 0, 0 stays 0.
    /// </summary>
    private static int Down(int count)
    {
        return count > 0 ? count - 1 : 0;
    }

    public VfxBase GiveDrain() { _drain++; return Done(); }
    public VfxBase DepriveDrain() { _drain = Down(_drain); return Done(); }
    /// <summary>
    /// Clears every drain grant at once: with two grants the count goes straight from 2 to 0, where
    /// DepriveDrain would leave 1.
    /// </summary>
    public VfxBase FourceDepriveDrain() { _drain = 0; return Done(); }

    public VfxBase GiveRush(RushInfo rushInfo) { RushInfo.Add(rushInfo); return Done(); }
    /// <summary>
    /// List.Remove takes out only the first matching entry, so a RushInfo given twice needs two
    /// removals.
    /// </summary>
    public VfxBase DepriveRush(RushInfo rushInfo) { RushInfo.Remove(rushInfo); return Done(); }
    public VfxBase ForceDepriveRush() { RushInfo.Clear(); return Done(); }
    public VfxBase GiveEvolveRush() { _evolveRush = true; return Done(); }

    public VfxBase GiveQuick() { _quick++; return Done(); }
    public VfxBase DepriveQuick() { _quick = Down(_quick); return Done(); }

    public VfxBase GiveGuard() { _guard++; return Done(); }
    public VfxBase DepriveGuard() { _guard = Down(_guard); return Done(); }

    public VfxBase GiveSneak() { _sneak++; return Done(); }
    public VfxBase DepriveSneak() { _sneak = Down(_sneak); return Done(); }
    public VfxBase FourceDepriveSneak() { _sneak = 0; return Done(); }

    public VfxBase GiveKiller() { _killer++; return Done(); }
    public VfxBase DepriveKiller() { _killer = Down(_killer); return Done(); }

    public VfxBase GiveNotBeDebuffed() { _notBeDebuffed++; return Done(); }
    public VfxBase DepriveNotBeDebuffed() { _notBeDebuffed = Down(_notBeDebuffed); return Done(); }
    public VfxBase ForceDepriveNotBeDebuffed() { _notBeDebuffed = 0; return Done(); }

    public VfxBase GiveAttackByLife(string type) { AttackByLifeTypes.Add(type); return Done(); }
    public VfxBase DepriveAttackByLife(string type) { AttackByLifeTypes.Remove(type); return Done(); }
    /// <summary>
    /// RemoveAll drops every entry of that type, while DepriveAttackByLife removes just one.
    /// </summary>
    public VfxBase FourceDepriveAttackByLife(string type) { AttackByLifeTypes.RemoveAll(t => t == type); return Done(); }

    public VfxBase GiveCantActivateFanfare(string type) { CantActivateFanfareTypes.Add(type); return Done(); }
    public VfxBase DepriveCantActivateFanfare(string type) { CantActivateFanfareTypes.Remove(type); return Done(); }
    public VfxBase ForceDepriveCantActivateFanfare(string type) { CantActivateFanfareTypes.RemoveAll(t => t == type); return Done(); }

    public VfxBase GiveAddDamage(DamageModifier modifier)
    {
        // A null modifier is not stored, so ModifyDamage never calls IsMatch on null.
        if (modifier != null)
            DamageModifierList.Add(modifier);
        return Done();
    }

    public VfxBase DepriveAddDamage(DamageModifier modifier)
    {
        // Removing a modifier that is not in the list leaves the list unchanged.
        DamageModifierList.Remove(modifier);
        return Done();
    }

    public VfxBase GiveWhiteRitualCount(int count)
    {
        // The count is added as given, so a negative count lowers the total and nothing clamps it
        // at zero.
        WhiteRitualCount += count;
        return Done();
    }

    public void SetTrigger(bool isTrigger)
    {
        _isTrigger = isTrigger;
    }

    /// <summary>
    /// Rush from evolving lasts only for the turn the follower came into play.
    /// </summary>
    public void ResetOnTurnEnd()
    {
        _evolveRush = false;
    }

    /// <summary>
    /// Set modifiers apply first in the order they were given, then the additions.
    /// </summary>
    public int ModifyDamage(int damage, BattleCardBase sourceCard)
    {
        // Set modifiers run first, sorted by PublishedId, then add modifiers, also sorted by
        // PublishedId; each applies only if IsMatch holds for the source card and this card. For
        // example, a set to 3 followed by an add of 2 gives 5.
        foreach (var m in DamageModifierList.OfType<SetDamageInfo>().OrderBy(m => m.PublishedId))
        {
            if (m.IsMatch(sourceCard, _card))
                damage = m.Modify(damage);
        }
        foreach (var m in DamageModifierList.OfType<AddDamageInfo>().OrderBy(m => m.PublishedId))
        {
            if (m.IsMatch(sourceCard, _card))
                damage = m.Modify(damage);
        }
        // A total below zero is returned as 0, so a damage of -2 after the modifiers comes back as
        // 0.
        return damage < 0 ? 0 : damage;
    }
}
