/*
 * Limits skill target selection in a tutorial to the cards that the current tutorial step allows.
 * A touch counts as finished only when input is released over a card that the tutorial manager
 * marks selectable for a SELECT_SELF or SELECT_ENEMY action. End then plays the card-select and
 * class-info effects and hands over to the after-select processor. If the card does not qualify,
 * End cancels the selection through OperateMgr instead.
 */
using Wizard.Battle.Resource;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using System.Collections.Generic;

namespace Wizard.Battle.Touch
{
	public class TutorialSkillTargetSelectTouchProcessor : SkillTargetSelectTouchProcessor
	{
		private readonly TutorialBattleMgrBase _tutorialBattleMgr;

		/// <summary>
		/// selectSkills is passed to both skill-list parameters of the base constructor.
		/// </summary>
		public TutorialSkillTargetSelectTouchProcessor(TutorialBattleMgrBase tutorialBattleMgr, BattleCardBase actCard, List<SkillBase> selectSkills,
			Prediction prediction, List<BattleCardBase> selectCards, bool isEvolve)
			: base(tutorialBattleMgr, actCard, selectSkills, selectSkills, prediction, selectCards, isEvolve, false, null, null, null, null)
		{
			_tutorialBattleMgr = tutorialBattleMgr;
		}
		public override VfxWith<ITouchProcessor> End()
		{
			OperateMgr operateMgr = _tutorialBattleMgr.OperateMgr;
			if (IsCardCurrentSpellSelectTarget(_selectedCard))
			{
				SequentialVfxPlayer players = SequentialVfxPlayer.Create(
					operateMgr.BattleCardSelect(_actCard, _selectedCard, true, true, false, false, true),
					DisableClassInformationIsSelectVfx()
				);
				ITouchProcessor touch = CreateAfterSelectTouchProcessor();
				players.Register(CreateCanNotTouchCardVfxEnd(touch));
				EnableTurnEndButton(true);
				return new VfxWith<ITouchProcessor>(players, touch);
			}

			// With no valid target, no next processor is returned and only the end effect plays.
			operateMgr.SelectCancel(_actCard);
			return new VfxWith<ITouchProcessor>(CreateCanNotTouchCardVfxEnd(), null);
		}

		/// <summary>
		/// Left empty so that the base class's touchability changes do nothing during the tutorial.
		/// </summary>
		protected override void SetTouchable(bool enable)
		{
		}

		public override bool CheckIsEnd()
		{
			return (_inputMgr.IsUp()) && IsCardCurrentSpellSelectTarget(_selectedCard);
		}

		private bool IsCardCurrentSpellSelectTarget(BattleCardBase selectedCard)
		{
			return (selectedCard != null) && (_tutorialBattleMgr.IsCardSelectableDuringCurrentAction(selectedCard, TutorialAction.ActionType.SELECT_SELF) || _tutorialBattleMgr.IsCardSelectableDuringCurrentAction(selectedCard, TutorialAction.ActionType.SELECT_ENEMY));
		}
	}
}
