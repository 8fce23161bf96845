/*
 * Skill effects a card can gain, named for the battle UI; values are implicit, counting up from
 * Null at zero.
 */
namespace Wizard.Battle.UI
{
	public enum SkillGainType
	{
		Null,
		Drain,
		Guard,
		IgnoreGuard,
		Killer,
		NotBeAttacked,
		Quick,
		Rush,
		Sneak,
		AddDamage,
		HealModifier,
		ShieldAll,
		ShieldSkill,
		ShieldSpell,
		ShieldAttack,
		Untouchable,
		AttackCount,
		RemoveByDestroy,
		Indestructible,
		CantActivateFanfare,
		CantActivateShortageDeckWin,
		ForceAttack,
		ForceSkillTarget,
		AttractSkillTarget,
		Independent,
		NotBeDebuffed,
		DamageMaxClipping,
		LifeLowerLimit,
		TurnStartFixedPP,
		DecreaseTurnPP,
		CantPlayUnit,
		CantSummon,
		RepeatFanfare,
		RepeatLastWord,
		DamageCut,
		AttackByLife,
		Reflection,
		DontConsumeEp,
		RobLastWords,
		ShortageDeckWin,
		NotDecreasePP,
		/// <summary>
		/// Max is 41, one past NotDecreasePP at 40.
		/// </summary>
		Max
	}
}
