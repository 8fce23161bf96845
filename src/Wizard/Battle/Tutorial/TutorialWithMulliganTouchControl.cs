/*
 * Touch control for a tutorial with a mulligan. Attacking, playing a card and evolving all depend
 * on one predicate passed in by the caller, and emotion input goes to a null processor.
 */
using System;
using Wizard.Battle.Touch;
using Wizard.Battle.View;
using Vfx = Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
	public class TutorialWithMulliganTouchControl : TouchControl
	{
		private Func<bool> _CanPlayerAct;

		public TutorialWithMulliganTouchControl(BattleManagerBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround, Func<bool> CanPlayerAct) 
			: base (battleMgr, battleCamera, backGround)
        {
			_CanPlayerAct = CanPlayerAct;
        }

        protected override EmotionTouchProcessor CreateEmotionTouchProcessor(BattleManagerBase battleMgr, InputMgr inputMgr, Vfx.VfxMgr emotionVfxMgr)
        {
            return new NullEmotionTouchProcessor(BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, battleMgr.TouchControl, inputMgr, emotionVfxMgr);
        }

		protected override bool IsFeasibleAttack () {
			// The predicate is called on every check and never cached, so its answer can change
			// from one touch to the next.
			return _CanPlayerAct ();
		}

		protected override bool IsFeasiblePlayCard () {
			return _CanPlayerAct ();
		}

		protected override bool IsFeasibleEvol () {
			return _CanPlayerAct ();
		}
	}
}
