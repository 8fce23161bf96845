/*
 * An AttackSelectControl variant that skips attack-pair registration and card idling, and returns
 * no-op effects except when a card is reset after an attack.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class EnemyAttackSelectControl : AttackSelectControl
{
	public override void RegisterAttackPair(AttackPair attackPair)
	{
	}

	public override VfxBase RemoveAttackPairVfx(IBattleCardView attackInitiator, IBattleCardView attackTarget)
	{
		return NullVfx.GetInstance();
	}

	public override VfxBase ResetCardAfterAttack(IBattleCardView cardToReset)
	{
		// A card that is not translatable gets NullVfx instead of the fall-to-ground effect.
		if (IsCardTranslatable(cardToReset))
		{
			return new FallToGroundVfx(cardToReset.CardWrapObject);
		}
		return NullVfx.GetInstance();
	}

	public override void StartCardIdling(IBattleCardView battleCardView)
	{
	}
}
