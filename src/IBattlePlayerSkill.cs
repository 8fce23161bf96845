/*
 * Starts and stops an effect on a battle hand card, returning a VfxBase each time.
 */
using Wizard.Battle.View.Vfx;

public interface IBattlePlayerSkill
{
	VfxBase StartBattleHandCard(BattleCardBase card);

	VfxBase StopBattleHandCard(BattleCardBase card);
}
