using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Touch {
	public partial class SkillTargetSelectTouchProcessor {

		/// <summary>
		/// The target selection that follows a choice: onCompleteChoice runs when the last selection
		/// completes, cancelAction when it is cancelled. The cards already chosen are taken as any
		/// sequence (the choice's picks) and copied, so the chain never shares the caller's list.
		/// </summary>
		public static SkillTargetSelectTouchProcessor Create( BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, IEnumerable<BattleCardBase> chosenCards, bool isEvolve, bool isChoiceBrave, BattleCardBase transformCard, Action onCompleteChoice, Action cancelAction ) {
			return Create( battleMgr, actCard, selectSkills, prediction, chosenCards?.ToList(), isEvolve, isChoiceBrave, transformCard, onCompleteLastProcess: onCompleteChoice, onCancelLastProcess: cancelAction );
		}
	}
}
