/*
 * Shows the STT_LOOP_PROTECTION_1 loop on a card's wrap object. A running one is reused, otherwise
 * one is started, and then it is tinted by colour type and the vfx ends at once.
 */
using UnityEngine;
// using Wizard.Battle.Data;  (no such namespace; nothing here used it)

namespace Wizard
{
	namespace Battle
	{
		namespace View
		{
			namespace Vfx
			{
				public class ProtectionStartVfx : VfxBase
				{
					/// <summary>
					/// Same colour order as in ProtectionClassStartVfx; indexed by
					/// (int)ProtectionColorType.
					/// </summary>
					private static readonly Color[] PROTECTION_EFFECT_COLOR =
					{
						Global.PROTECTION_COLOR_DAMAGE_CUT,
						Global.PROTECTION_COLOR_INDESTRUCTIBLE,
						Global.PROTECTION_COLOR_MULTI_INVALID,
						Global.PROTECTION_COLOR_DAMAGE_REFLECTION,
					};

					private IBattleCardView _cardView;

					private ProtectionColorType _colorType;

					public ProtectionStartVfx(IBattleCardView cardView, ProtectionColorType colorType)
					{
						this._cardView = cardView;
						this._colorType = colorType;
					}

					public override void Play()
					{
						// Reusing a running loop means applying protection again only changes its
						// colour instead of stacking a second loop.
						var effect = GameMgr.GetIns().GetEffectMgr().CheckPlayBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, this._cardView.CardWrapObject);
						if (effect == null)
							effect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, this._cardView.CardWrapObject);
						var color = PROTECTION_EFFECT_COLOR[(int)this._colorType];
						MotionUtils.ChangeParticleSystemColor(effect.GetGameObjIns(), color, null);
						this.IsEnd = true;
					}
				}
			}
		}
	}
}
