/*
 * Sets up how each card skill is registered for network checks while watching a battle, recording
 * flags on the skill's NetworkExecutionInfoCreator. SkillEventSetting branches on whether the card
 * belongs to the player and whether the game manager is in admin mode. Along those branches it
 * sets unapproved, hand or deck all-select, and burial-rite flags. The fixed overrides turn off
 * sending the unapproved list and checking card validation, and turn on skill condition checks and
 * unapproved settings. CheckSkillCondition applies a looser check to opponent cards.
 */
using NetworkBattlePackParam;
using Foundation;
using System.Linq;
public class NetworkWatchBattleSetupCardEvent : NetworkBattleSetupCardEvent
{
	public NetworkWatchBattleSetupCardEvent(BattleManagerBase manager, RegisterActionManager registerCardList, NetworkBattleData data) : base(manager, registerCardList, data)
	{
	}

	protected override void SkillEventSetting(BattleCardBase card, SkillBase skill)
	{
		// Skills with no effect are skipped unless one of their preprocesses is a burial rite.
		if (skill is Skill_none && !skill.PreprocessList.Any((SkillPreprocessBase p) => p is SkillPreprocessBurialRite))
		{
			return;
		}
		NetworkExecutionInfoCreator networkExecutionInfoCreator = skill._executionInfoCreator as NetworkExecutionInfoCreator;
		bool isValidateCard = RegisterValidate.IsValidateCard(skill);
		NetworkBattleReceiver.ReceiveData receiveData = this.networkBattleData.GetReceiveData();
		// Condition validation is set up only outside admin mode.
		if (!GameMgr.GetIns().IsAdmin)
		{
			base.SettingConditionValidateCard(skill, card, networkExecutionInfoCreator);
		}
		// IsSettingUnapprovedCard returns true in this class, so this branch runs for every skill
		// that reaches it.
		if (this.IsSettingUnapprovedCard(skill))
		{
			if (base.IsNotSettingUnapproved(skill))
			{
				return;
			}
			// Filter skills get only filter-specific flags and return before the generic
			// validation below.
			if (RegisterFilter.IsFilterCard(skill))
			{
				// Opponent hand-all-select takes priority over deck-all-select. For
				// deck-all-select, the self-turn-only flag is set for both sides, but the deck
				// flag is set only for the opponent outside admin mode.
				if (!card.IsPlayer && RegisterFilter.IsHandAllSelect(skill) && !GameMgr.GetIns().IsAdmin)
				{
					networkExecutionInfoCreator.SetHandAllSelect();
				}
				else if (RegisterFilter.IsDeckAllSelect(skill))
				{
					networkExecutionInfoCreator.SetUseUListOnlySelfTurn();
					if (!card.IsPlayer && !GameMgr.GetIns().IsAdmin)
					{
						networkExecutionInfoCreator.SetDeckAllSelect();
					}
				}
				if (RegisterFilter.IsFilterCardUnapproved(skill))
				{
					networkExecutionInfoCreator.SetUnapproved();
					if (RegisterFilter.IsSkillUpdateDeckCard(skill))
					{
						networkExecutionInfoCreator.SetUseUListOnlySelfTurn();
					}
				}
				return;
			}
			// Validate cards become unapproved, except discard-this-turn targets and open-hand or
			// send-open-cards skills. A burial-rite skill on an opponent card instead skips its
			// condition check.
			if (!GameMgr.GetIns().IsAdmin || (GameMgr.GetIns().IsAdminWatch && skill.ApplyingTargetFilter is SkillTargetDeckSelfFilter))
			{
				if (isValidateCard && !(skill.ApplyingTargetFilter is SkillTargetDiscardThisTurnCardListFilter))
				{
					if (!NetworkBattleGenericTool.IsBurialRite(skill, false))
					{
						if (!RegisterValidate.IsOpenMyHandSkill(skill) && !RegisterValidate.IsSendOpenMyCardsSkill(skill))
						{
							networkExecutionInfoCreator.SetUnapproved();
						}
					}
					else if (!card.IsPlayer)
					{
						networkExecutionInfoCreator.SetNotCheckBuriaRiteCondition(true);
					}
				}
			}
			// The opponent's validate skill is registered as not played only when received data
			// exists.
			if (!GameMgr.GetIns().IsAdmin && !card.IsPlayer && receiveData != null)
			{
				this._networkBattleSetupValidateEvent.OpponentPlayerIncludedValidateSkillToNotPlay(skill);
			}
			base.SettingUnapprovedRegisterLotEvent(skill, networkExecutionInfoCreator);
			// For example, an opponent's investigation skill outside admin mode leaves this false,
			// so the replace option depends only on private-count use.
			bool isAddDeckCardsNumSkill = (GameMgr.GetIns().IsAdmin || card.IsPlayer) && RegisterSkillConditionCheck.IsGameAddDeckCardsNumInvestigationSkill(skill);
			this.SettingReplaceSkillOption(skill, card, networkExecutionInfoCreator, !RegisterSkillConditionCheck.DoesSkillUsePrivateCount(skill, true, false) && !isAddDeckCardsNumSkill);
			// Burial-rite play settings and select-filter checks apply only to opponent cards
			// outside admin mode.
			if (!card.IsPlayer && !GameMgr.GetIns().IsAdmin)
			{
				base.SettingBurialRiteSkillPlayOrNotPlay(skill, networkExecutionInfoCreator);
				this.CheckApplySelectFilter(skill, networkExecutionInfoCreator);
			}
		}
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
		return true;
	}

	/// <summary>
	/// Player cards are checked with the second argument set to true. Opponent cards pass the admin
	/// flag instead, and outside admin mode they also pass when the selected-card condition check
	/// holds.
	/// </summary>
	protected override bool CheckSkillCondition(SkillBase skill)
	{
		if (skill.SkillPrm.ownerCard.IsPlayer)
		{
			return RegisterSkillConditionCheck.IsSkillConditionCheck(skill, true, false);
		}
		return RegisterSkillConditionCheck.IsSkillConditionCheck(skill, GameMgr.GetIns().IsAdmin, false) || (!GameMgr.GetIns().IsAdmin && RegisterSkillConditionCheck.IsSelectedCardSkillConditionCheck(skill));
	}

	public override bool IsSettingUnapprovedCard(SkillBase skill)
	{
		return true;
	}

	protected override bool IsSetNotCheckSelectSkillCard()
	{
		return true;
	}
}
