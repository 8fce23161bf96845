/*
 * Refreshes a card's attack number on three labels: the in-field label with scale and colour, the
 * normal in-hand label, and the hand parameter label. Each label is fetched through a lambda that
 * yields null when the template or hand param is missing. Play runs all three in enum order and
 * ends at once, and InitAnim resets each one.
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
				public class RefreshAttackVfx : VfxBase
				{
					/// <summary>
					/// Max is the entry count and sizes _refresh; the other values are indices into
					/// it.
					/// </summary>
					private enum RefreshTarget
					{
						InField,
						InHand,
						InHandParam,
						Max,
					}

					private RefreshCardParamBase[] _refresh;

					public RefreshAttackVfx(IBattleCardView targetCardView, int currentAtk, int baseAtk, bool forceUpdate = false, bool isNewReplayMoveTurn = false)
					{
						this._refresh = new RefreshCardParamBase[(int)RefreshTarget.Max];
						this._refresh[(int)RefreshTarget.InField] = new RefreshCardParamScaleColor(
							() => targetCardView.CardTemplate != null ? targetCardView.CardTemplate.AtkLabelTemp : null,
							currentAtk,
							currentAtk,
							baseAtk,
							forceUpdate, isNewReplayMoveTurn,
							GetParameterTextColor,
							GetParameterAttackFrameColor);
						this._refresh[(int)RefreshTarget.InHand] = new RefreshCardParamScale(
							() => targetCardView.CardTemplate != null ? targetCardView.CardTemplate.NormalAtkLabelTemp : null,
							currentAtk,
							forceUpdate, isNewReplayMoveTurn);
						this._refresh[(int)RefreshTarget.InHandParam] = new RefreshCardParamScale(
							() => targetCardView.HandParam != null ? targetCardView.HandParam._attackLabel : null,
							currentAtk,
							forceUpdate, isNewReplayMoveTurn);
					}

					public override void Play()
					{
						for (var i = 0; i < (int)RefreshTarget.Max; i++)
						{
							this._refresh[i].Exec();
						}
						IsEnd = true;
					}

					public void InitAnim()
					{
						for (var i = 0; i < (int)RefreshTarget.Max; i++)
						{
							this._refresh[i].InitAnim();
						}
					}

					/// <summary>
					/// Checks run in a fixed order, so below-max wins first. With base 3, current 2
					/// and max 4 the result is the passive colour, not the power-down colour. Base
					/// 3, current 5 and max 5 gives the bless colour, and base 3, current 3 and max
					/// 3 gives the default.
					/// </summary>
					public static Color GetParameterTextColor(int baseValue, int currentValue, int maxValue)
					{
						if (currentValue < maxValue)
						{
							return Global.CARD_PASSIVE_COLOR;
						}
						if (currentValue > baseValue)
						{
							return Global.CARD_BLESS_EFFECT_COLOR;
						}
						if (currentValue < baseValue)
						{
							return Global.CARD_POWERDOWN_EFFECT_COLOR;
						}
						return Global.CARD_DEFAULT_COLOR;
					}

					/// <summary>
					/// Below max gives the less-than-max frame, below base gives the less-than-base
					/// frame, and anything else, including values above base, gets the plain attack
					/// frame.
					/// </summary>
					public static Color GetParameterAttackFrameColor(int baseValue, int currentValue, int maxValue)
					{
						if (currentValue < maxValue)
						{
							return Global.CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR;
						}
						if (currentValue < baseValue)
						{
							return Global.CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR;
						}
						return Global.CARD_LABEL_FRAME_ATTACK_COLOR;
					}
				}
			}
		}
	}
}
