using System.Collections.Generic;
using Wizard.Battle.Resource;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch {
	// チュートリアル 進化起動の処理
	public class TutorialEvolutionTouchProcessor : EvolutionTouchProcessor {
		// コンストラクタ
		public TutorialEvolutionTouchProcessor( TutorialBattleMgrBase tutorialBattleMgr, InputMgr inputMgr, IBattleResourceMgr resourceMgr, bool isDetailPanelEvolution,
			System.Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc, Prediction prediction
		)
			: base( tutorialBattleMgr, inputMgr, resourceMgr, isDetailPanelEvolution, getSkillTargetSelectTouchProcessorFunc, prediction ) {
		}

		// 進化起動メッセージを表示する演出を作る
		public override VfxBase ShowEvolutionMessage( ) {
			//チュートリアルではメッセージかわりに、選択用の手札と対象カードor手札と不画面とピックアップカードを見せてあげる
			return NullVfx.GetInstance();
		}
	}
}
