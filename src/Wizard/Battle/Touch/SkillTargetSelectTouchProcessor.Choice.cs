using System;
using System.Collections.Generic;

namespace Wizard.Battle.Touch {
	public partial class SkillTargetSelectTouchProcessor {

		/// <summary>
		/// The target selection that follows a choice: onCompleteChoice runs when the last selection
		/// completes, cancelAction when it is cancelled.
		/// </summary>
		public static SkillTargetSelectTouchProcessor Create( BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, List<BattleCardBase> selectCards, bool isEvolve, bool isChoiceBrave, BattleCardBase transformCard, Action onCompleteChoice, Action cancelAction ) {
			return Create( battleMgr, actCard, selectSkills, prediction, selectCards, isEvolve, isChoiceBrave, transformCard, onCompleteLastProcess: onCompleteChoice, onCancelLastProcess: cancelAction );
		}
	}
}
