/*
 * Mirrors the power-down skill's result into the network replay data. Start tells the owner's
 * battle player that a power-down is starting, then runs the base skill. It then reports either
 * the gain amounts or the set values to the targets, or drops the latest recorded power-down
 * operation when neither is configured. Stop reports the buffs being taken away before the base
 * stop runs.
 */
using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

public class NetworkSkill_power_down : Skill_power_down
{
	public NetworkSkill_power_down(SkillParameter skillPrm, string option)
		:base(skillPrm, option)
	{
	}
    
    public override VfxWithLoading Start(CallParameter parameter)
    {
        // リプレイデータに適用.
        SkillPrm.ownerCard.SelfBattlePlayer.CallOnPowerDownStart();
        var effectData = base.Start(parameter);

        // Gains are reported negated, so _gainOffense 2 is sent as -2; the final false marks these
        // as relative changes.
        if (_gainOffense > 0 || _gainLife > 0 || _gainMaxLife > 0)
        {
            SkillPrm.ownerCard.SelfBattlePlayer.CallOnPowerDown(
				SkillPrm.ownerCard,
				parameter.targetCards.ToList(),
                _gainOffense * -1,
                _gainLife * -1,
                _gainMaxLife * -1,
                false);
        }
        else if (_setOffense != SETPRM_NONE ||
            _setLife != SETPRM_NONE ||
            _setMaxLife != SETPRM_NONE)
        {
            // The true flag marks these as absolute values; any field still at SETPRM_NONE passes
            // through as it is.
            SkillPrm.ownerCard.SelfBattlePlayer.CallOnPowerDown(
				SkillPrm.ownerCard,
				parameter.targetCards.ToList(),
                _setOffense,
                _setLife,
                _setMaxLife,
                true);
        }
        else
        {
            // APDownのTargetID ${n} のスキルを保持しない場合.
            SkillPrm.ownerCard.SelfBattlePlayer.CallOnRemoveLatestOperationJsonData(NetworkBattleReceiver.ReplayOperationType.GainPowerDown);
        }
        return effectData;
	}

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        // The buff container is reported before base.Stop runs.
        SkillPrm.ownerCard.SelfBattlePlayer.CallOnDeprivePowerDown(buffInfoContainer);
        return base.Stop(skillProcessor);
    }
}
