/*
 * Grants each target card immunity to debuffs, remembering each grant in buffInfoContainer so it
 * can be undone later. Start marks every target, attaches buff info, records a container and hooks
 * a one-time lose-skill handler before logging and queuing the skill effect. Stop reverses every
 * container still recorded. If a card loses the skill first, the handler removes that card's
 * container, so Stop no longer touches it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using UnityEngine;
using Wizard.Battle.View;
using SkUtil;

/// <summary>
/// 弱体化を受けない
/// </summary>
public class Skill_not_be_debuffed : SkillBase {

	public Skill_not_be_debuffed(SkillParameter skillPrm, string option) : base(skillPrm, option) {
	}

	override public VfxWithLoading Start(CallParameter parameter) {

		for (int i = 0; i < parameter.targetCards.Count(); i++) {
			var targetCard = parameter.targetCards.ElementAt(i);

			targetCard.SkillApplyInformation.GiveNotBeDebuffed();

			var targetCardForFunc = targetCard;
			var buffInfo = this.AddBuffInfoIfNeeded(targetCard, null);
			// The same container object is captured by the lose handler, so its Remove call can
			// find this exact entry.
			var container = new BuffInfoContainer(targetCardForFunc, buffInfo);
			this.buffInfoContainer.Add (container);
			this.SetOnLoseEvent (targetCardForFunc, buffInfo, container);
		}

		// The log entry is written only when at least one card was targeted.
		if (IsBattleLog && parameter.targetCards.Count () > 0) {
			BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.NotBeDebuffed, 0);
		}

		var loadingVfxSequential = VfxWithLoadingSequential.Create (new VfxBase[] {});

		loadingVfxSequential.RegisterVfxWithLoading (CreateSkillEffect (SkillPrm.resourceMgr, parameter.targetCards, false));

		return loadingVfxSequential;
	}

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {

		base.Stop (skillProcessor);

		var list = new List<BattleCardBase> ();
		for (int i = 0; i < this.buffInfoContainer.Count; i++) {
			var container = this.buffInfoContainer [i];
			container._targetCard.SkillApplyInformation.DepriveNotBeDebuffed ();
			list.Add (container._targetCard);
			container._targetCard.RemoveBuffInfo (container._buffInfo);
		}
		CallOnUpdateSkillEffect (list, false);

		// Emptying the list means a repeated Stop finds no cards to deprive again.
		this.buffInfoContainer.Clear ();

		return VfxWithLoading.Create ((VfxBase)NullVfx.GetInstance());
	}


	public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container) {
		targetCard.OnLoseSkillOneTime += (loseSkill, skillProcessor, card) => {
			card.RemoveBuffInfo(buff);

			this.buffInfoContainer.Remove (container);

			// This card's container is already gone, so Stop will not deprive it a second time.
			card.SkillApplyInformation.ForceDepriveNotBeDebuffed ();

			return NullVfx.GetInstance();
		};
    }
	
}
