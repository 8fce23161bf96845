/*
 * Adds replay recording to the power-modifier skill. Each game buff count increment with at least
 * one in-play target also registers a buffUnit action of 1 for the owning side. Power-up events
 * report add amounts, or negated gain amounts when no add is set.
 */
using System.Collections.Generic;
using System.Linq;

public class NetworkSkill_power_modifier : Skill_power_modifier
{
	public NetworkSkill_power_modifier(SkillParameter skillPrm, string option)
		:base(skillPrm, option)
	{
    }

    /// <summary>
    /// Game単位のバフをかけた数を表すカウンターをインクリメント.
    /// スキルを最大積み数まで適用した回数をカウントする.
    /// <param name="inplayTargetCards">ターゲットのカード.</param>
    /// </summary>
    protected override void IncrementGameBuffCount(List<BattleCardBase> inplayTargetCards)
    {
        // The base counter always increments, even for an empty target list; only the replay
        // registration is skipped.
        base.IncrementGameBuffCount(inplayTargetCards);

        if (!inplayTargetCards.Any())
        {
			return;
        }

        // リプレイスクリプトに記録しておくJson文字列に追加.
        (SkillPrm.selfBattlePlayer.BattleMgr as NetworkBattleManagerBase).RegisterActionManager.Add(
            new RegisterPlayerParameter(
                RegisterActionBase.ActionBaseParameter.buffUnit,
                1,
                SkillPrm.selfBattlePlayer.IsPlayer));
	}
	
    protected override void CallPowerUpEvent(List<BattleCardBase> targetCards)
    {
        // A positive add value wins over the gain. For example, _addOffense 0 with _gainOffense 2
        // reports -2.
        SkillPrm.ownerCard.SelfBattlePlayer.CallOnPowerUp(
			SkillPrm.ownerCard,
			targetCards,
            _addOffense > 0 ? _addOffense : -_gainOffense,
            _addLife > 0 ? _addLife : -_gainLife,
            _multiplyOffense,
            _multiplyLife,
            _addMaxLife);
    }
}
