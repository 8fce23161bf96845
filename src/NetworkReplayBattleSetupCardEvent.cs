using BattlePackParam;
// using BattleResultData; (no such namespace; nothing here used it)
// using BattleSkillData; (no such namespace; nothing here used it)
// using BattleSkillEffect; (no such namespace; nothing here used it)
using Foundation;
using UnityEngine;
/// <summary>
/// Replay setup switches off validation, condition checks and unapproved marking, so skills play
/// back without being checked again.
/// </summary>
public class NetworkReplayBattleSetupCardEvent : NetworkBattleSetupCardEvent
{
	public NetworkReplayBattleSetupCardEvent(BattleManagerBase manager, RegisterActionManager registerCardList, NetworkBattleData data) : base(manager, registerCardList, data)
	{
	}

	public override void SetupCardSkillEvent(BattleCardBase card)
	{
		// Replaces the base setup with the pre- and post-evolution skill events alone.
		this.SetupPreAndPostEvolutionSkillEvents(card);
	}

	protected override bool IsSendUnapprovedList(SkillBase skill)
	{
		return false;
	}

	protected override bool IsCheckValidateCard()
	{
		return false;
	}

	protected override bool IsCheckSkillConditionCard(BattleCardBase card)
	{
		return false;
	}

	public override bool IsSettingUnapprovedCard(SkillBase skill)
	{
		return false;
	}

	protected override bool IsSetNotCheckSelectSkillCard()
	{
		return false;
	}
}
