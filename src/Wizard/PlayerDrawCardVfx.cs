/*
 * Builds the animation for a player's drawn cards. It first marks each card as being drawn. Next
 * comes a parallel group of instant steps that restore each card's shown attack and life. Finally
 * it loads card resources and moves every card to a spread-out screen position, or plays the
 * open-draw-skill effect instead. Nothing is registered during recovery or pre-recovery. A null
 * card list gives an empty restore group and a NullVfx.
 */
using System.Collections.Generic;
using System.Linq;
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
				public class PlayerDrawCardVfx : SequentialVfxPlayer
				{
					private const float MAX_Z_POSITION_MULTIPLIER = 7.0f;

					public PlayerDrawCardVfx(IEnumerable<BattleCardBase> drawCards, bool isOpenDrawSkill = false)
					{
						//コマンドからの再生なら、本来の処理が起動しないように。
						if (BattleManagerBase.GetIns().IsRecovery || BattleManagerBase.GetIns().IsPreRecovery)
						{
							return;
						}
						// drawCards may be null here, so both loops below allow for that.
						if (drawCards != null)
						{
							foreach (var c in drawCards)
							{
								c.SetOnDraw(true);
							}
						}
						var draw = ParallelVfxPlayer.Create();
						foreach (var card in drawCards ?? Enumerable.Empty<BattleCardBase>())
						{
							// Attack and life are captured now, so when the step plays the card
							// shows the values it had at construction, even if its info changed
							// since.
							var atk = card.BattleCardView.CardInfo.Atk;
							var life = card.BattleCardView.CardInfo.Life;
							draw.Register(InstantVfx.Create(() =>
							{
								card.BattleCardView.UpdateOffence(atk);
								card.BattleCardView.UpdateLife(life);
							}));
						}
						this.Register(draw);
						this.Register(this.CardOpenVfx(drawCards, isOpenDrawSkill));
					}

					private VfxBase CardOpenVfx(IEnumerable<BattleCardBase> drawCards, bool isOpenDrawSkill = false)
					{
						if (drawCards == null)
						{
							return NullVfx.GetInstance();
						}
						// cardWidth is the aspect ratio times 0.9; a 16:9 screen gives about 1.6.
						var cardWidth = (Screen.width / (float)Screen.height) * 0.9f;
						var ret = SequentialVfxPlayer.Create();
						var multiDraws = ParallelVfxPlayer.Create();
						var cardList = drawCards.ToList();
						var cardNum = cardList.Count;

						// ret is sequential, so resources finish loading before any card starts
						// moving.
						ret.Register(BattleManagerBase.GetIns().LoadCardResources(cardList, false));

						for (var i = 0; i < cardNum; i++)
						{
							if (isOpenDrawSkill)
							{
								multiDraws.Register(new OpenDrawSkillVfx(cardList[i].BattleCardView, cardList[i].IsLegend));
							}
							else
							{
								// With cardWidth 1.6 and two cards, the slot width is 0.8 and the
								// spread factor is 0.7. x is -0.28 for i=0 and 0.28 for i=1, y is
								// -0.21, and z is -1.0. z stops changing at 7 cards (-0.25). A
								// single card goes to (0.4, -0.368, -0.7).
								var toPos = (cardNum > 1) ?
									new Vector3(((cardWidth / cardNum) * i + (cardWidth / cardNum) * 0.5f - cardWidth * 0.5f) * (.5f + cardNum * .1f), cardNum * 0.02f - 0.25f, Mathf.Min(1 * cardNum, 7.0f) * 0.15f - 1.3f) :
									new Vector3(0.250f * cardWidth, -0.23f * cardWidth, -0.7f);
								multiDraws.Register(cardList[i].Draw(toPos));
							}
						}
						ret.Register(multiDraws);
						return ret;
					}
				}
			}
		}
	}
}
