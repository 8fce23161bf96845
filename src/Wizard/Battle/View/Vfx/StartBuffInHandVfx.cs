/*
 * Refreshes a hand card's health and attack labels. For the viewer's own cards, or in admin watch,
 * it also plays a cost-down effect, or cost-up when isDebuff is set.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class StartBuffInHandVfx : SequentialVfxPlayer
	{
		private const string BUFF_EFFECT = "stt_act_costdown_1";

		private const string BUFF_EFFECT_SE = "se_stt_act_costdown_1";

		private const string DEBUFF_EFFECT = "stt_act_costup_1";

		private const string DEBUFF_EFFECT_SE = "se_stt_act_costup_1";

		public StartBuffInHandVfx (IBattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDebuff = false)
		{
			this.Register<RefreshHealthVfx> (new RefreshHealthVfx (targetCardView, parameterChangeInfo.CurrentHealth, parameterChangeInfo.MaxHealth, parameterChangeInfo.BaseHealth, false));
			this.Register<RefreshAttackVfx> (new RefreshAttackVfx (targetCardView, parameterChangeInfo.CurrentAtk, parameterChangeInfo.BaseAtk, false, false));
			// The effect is added only for the player's own cards or in admin watch; otherwise
			// only the labels refresh.
			if (targetCardView.CardInfo.IsPlayer || GameMgr.GetIns ().IsAdminWatch) {
				// The load step fills this local and the play step reads it. The play step must
				// come after the load in the sequence.
				GameObject effectGameObject = null;
				string effectName = isDebuff ? DEBUFF_EFFECT : BUFF_EFFECT;
				string seName = isDebuff ? DEBUFF_EFFECT_SE : BUFF_EFFECT_SE;
				this.Register<WaitLoadEffectAndSetSeVfx> (new WaitLoadEffectAndSetSeVfx (effectName, seName, delegate(GameObject e) {
					effectGameObject = e;
				}));
				this.Register<PlayEffectAndSeVfx> (new PlayEffectAndSeVfx (delegate {
					return effectGameObject;
				}, targetCardView.Transform, false, false, true));
			}
		}
	}
}
