using System;
using System.Collections.Generic;

namespace Wizard.Battle.Touch {
	public partial class SkillTargetSelectTouchProcessor {

		/// <summary>The target pick of the form the card takes when played for its fixed cost (accelerate, crystallize).</summary>
		public static SkillTargetSelectTouchProcessor Create( BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, BattleCardBase transformCard ) {
			return Create( battleMgr, actCard, selectSkills, prediction, null, false, false, transformCard );
		}

		/// <summary>
		/// The target selection that follows a choice: onCompleteChoice runs when the last selection
		/// completes, cancelAction when it is cancelled; selectCardsOnSameSkill carries the cards
		/// already picked for the same skill (none: a fresh chain).
		/// </summary>
		public static SkillTargetSelectTouchProcessor Create( BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, List<BattleCardBase> selectCards, bool isEvolve, bool isChoiceBrave, BattleCardBase transformCard, Action onCompleteChoice, Action cancelAction, List<BattleCardBase> selectCardsOnSameSkill = null ) {
			List<SkillBase> selectSkillsDuplication = actCard.GetSelectSkillsNoDuplication( selectSkills );
			return new SkillTargetSelectTouchProcessor( battleMgr, actCard, selectSkills, selectSkillsDuplication, prediction, selectCards, isEvolve, isChoiceBrave, transformCard, selectCardsOnSameSkill, onCompleteChoice, cancelAction );
		}
	}
}
