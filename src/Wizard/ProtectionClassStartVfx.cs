/*
 * Starts or recolours the looping STT_LOOP_PROTECTION_2 effect on a class card's "Class" child
 * mesh. A running loop is reused if there is one. Otherwise the loop is started, with a reflection
 * burst first for damage reflection. Either way the loop is then tinted with the colour for the
 * type.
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
				public class ProtectionClassStartVfx : VfxBase
				{
					/// <summary>
					/// Indexed by (int)ProtectionColorType, so the order must match the enum
					/// values. A value of 4 or more throws IndexOutOfRangeException.
					/// </summary>
					private static readonly Color[] PROTECTION_EFFECT_COLOR =
					{
						Global.PROTECTION_COLOR_DAMAGE_CUT,
						Global.PROTECTION_COLOR_INDESTRUCTIBLE,
						Global.PROTECTION_COLOR_MULTI_INVALID,
						Global.PROTECTION_COLOR_DAMAGE_REFLECTION,
					};

					/// <summary>
					/// リフレクションエフェクトのオフセット
					/// </summary>
					private readonly Vector3 EFFECT_OFFSET_FROM_MESH = new Vector3(0.00f, 0.00f, -0.01f);

					private ClassBattleCardViewBase _cardView;

					private ProtectionColorType _colorType;

					public ProtectionClassStartVfx(ClassBattleCardViewBase cardView, ProtectionColorType colorType)
					{
						this._cardView = cardView;
						this._colorType = colorType;
					}

					public override void Play()
					{
						var effectMgr = GameMgr.GetIns().GetEffectMgr();
						var color = PROTECTION_EFFECT_COLOR[(int)this._colorType];
						// The card wrap object must have a direct child named "Class"; otherwise
						// .gameObject is read from null.
						var cardMesh = this._cardView.CardWrapObject.transform.Find("Class").gameObject;
						var effect = effectMgr.CheckPlayBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, cardMesh);
						if (effect == null)
						{
							// The burst plays only when the loop was not already running, so
							// re-applying reflection does not replay it.
							if (this._colorType == ProtectionColorType.DamageReflection)
							{
								// ダメージ反射の効果時に、リフレクションエフェクトを再生する
								var ef = effectMgr.Start(EffectMgr.EffectType.STT_ACT_REFLECTION_1, cardMesh.transform.position + this.EFFECT_OFFSET_FROM_MESH, null);
								MotionUtils.ChangeParticleSystemColor(ef.GetGameObjIns(), color, null);
							}
							effect = effectMgr.StartBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, cardMesh);
						}
						// Applied on both paths, so an already running loop also takes the new
						// colour.
						MotionUtils.ChangeParticleSystemColor(effect.GetGameObjIns(), color, null);
						this.IsEnd = true;
					}
				}
			}
		}
	}
}
