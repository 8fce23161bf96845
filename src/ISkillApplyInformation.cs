using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The abilities skills have given a card (drain, rush, storm, ward, ambush, bane...). Each
/// ability counts its grants: Give adds one, Deprive takes one away, the Force variants clear it.
/// The returned effects show the change.
/// </summary>
public interface ISkillApplyInformation
{
    bool IsDrain { get; }
    bool IsRush { get; }
    bool IsQuick { get; }
    bool IsGuard { get; }
    bool IsSneak { get; }
    bool IsKiller { get; }
    bool IsIndestructible { get; }
    bool IsCantAttack { get; }
    bool IsNotBeDebuffed { get; }
    bool IsBanishByDestroy { get; }
    bool IsDestroyByBanish { get; }
    bool IsForceBerserk { get; }
    bool IsForceWrath { get; }
    bool IsTrigger { get; }
    int WhiteRitualCount { get; }
    List<RushInfo> RushInfo { get; }
    List<string> CantActivateFanfareTypes { get; }
    List<Wizard.RepeatSkillInfo> RepeatSkillTimingList { get; }

    VfxBase GiveDrain();
    VfxBase DepriveDrain();
    VfxBase FourceDepriveDrain();
    VfxBase GiveRush(RushInfo rushInfo);
    VfxBase DepriveRush(RushInfo rushInfo);
    VfxBase ForceDepriveRush();
    VfxBase GiveEvolveRush();
    VfxBase GiveQuick();
    VfxBase DepriveQuick();
    VfxBase GiveGuard();
    VfxBase DepriveGuard();
    VfxBase GiveSneak();
    VfxBase DepriveSneak();
    VfxBase FourceDepriveSneak();
    VfxBase GiveKiller();
    VfxBase DepriveKiller();
    VfxBase GiveNotBeDebuffed();
    VfxBase DepriveNotBeDebuffed();
    VfxBase ForceDepriveNotBeDebuffed();
    VfxBase GiveAttackByLife(string type);
    VfxBase DepriveAttackByLife(string type);
    VfxBase FourceDepriveAttackByLife(string type);
    VfxBase GiveCantActivateFanfare(string type);
    VfxBase DepriveCantActivateFanfare(string type);
    VfxBase ForceDepriveCantActivateFanfare(string type);
    VfxBase GiveAddDamage(DamageModifier modifier);
    VfxBase DepriveAddDamage(DamageModifier modifier);
    VfxBase GiveWhiteRitualCount(int count);
    void SetTrigger(bool isTrigger);
    void ResetOnTurnEnd();

    /// <summary>
    /// The damage a skill of this side deals after the damage modifiers on this card.
    /// </summary>
    int ModifyDamage(int damage, BattleCardBase sourceCard);

    List<ICardOffenseModifier> OffenseModifierList { get; }
    List<ICardLifeModifier> LifeModifierList { get; }
    List<NotConsumeEpModifierInfo> NotConsumeEpModifierInfoList { get; }
    List<FusionIngredientInfo> FusionIngredients { get; }
    List<BuffInfo> NotBeAttackedInfoList { get; }
    bool IsShortageDeckWin { get; }
    bool IsSkillCantAtkAll { get; }
    /// <summary>A skill keeps the card from attacking followers / the leader.</summary>
    bool IsSkillCantAtkUnit { get; }
    bool IsSkillCantAtkClass { get; }
    /// <summary>The effect that takes down the card's protection shown on the board (as it leaves play).</summary>
    VfxBase CreateVfxSkillProtection();
    bool IsUntouchable { get; }
    bool IsIndependent { get; }
    bool IsDamageCutProtection { get; }
    bool IsReflectionClass { get; }
    int CantActivateFanfareUnitCount { get; }
    int ForceBerserkCount { get; }

    /// <summary>Called with whether the leader is now in forced berserk when a skill changes its combat values.</summary>
    event System.Func<bool, VfxBase> OnGiveCombatValueModifire;

    /// <summary>Whether a skill on this leader forbids playing spells.</summary>
    bool HasCantPlaySpellFilter();

    /// <summary>Whether a skill on this leader forbids playing the card.</summary>
    bool IsCantPlay(BattleCardBase card, BattleCardBase.CHECK_CONDITION_MUTATIONSKILL_TYPE type);

    /// <summary>Stops showing the card's lasting skill effects (before it evolves or leaves).</summary>
    VfxBase AllSkillEffectStop(bool isEvolve = false, bool isDestroy = false, bool isBanish = false, bool isReturn = false);

    /// <summary>Shows the card's lasting skill effects again.</summary>
    VfxBase AllSkillEffectRestart();

    /// <summary>Sets the abilities a replay recorded for the card (ReplayInplaySkillEffectType values).</summary>
    VfxBase UpdateAllSkillEffectInReplay(List<int> inplaySkillEffectList, int inductionNumber, bool isEvolve = false, bool isRecovery = false);

    /// <summary>The count a union burst (skybound art, super skybound art) still waits for, after the modifiers.</summary>
    int UnionBurstCount { get; }
    int SkyboundArtCount { get; }
    int SuperSkyboundArtCount { get; }

    VfxBase GiveUnionBurstCount(ICardUnionBurstCountModifier modifier);
    VfxBase GiveSkyboundArtCount(ICardSkyboundArtCountModifier modifier);
    VfxBase GiveSuperSkyboundArtCount(ICardSuperSkyboundArtCountModifier modifier);
}
