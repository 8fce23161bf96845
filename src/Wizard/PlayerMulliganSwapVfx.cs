/*
 * Animates a mulligan swap as one sequence. First an instant step moves the old cards under
 * PCardPlace on layer 10. Then, in parallel, it loads resources for the new cards, sends the old
 * cards to the deck holder and plays the return sound. After that the new cards are drawn into
 * their slots in parallel, and finally there is a 0.2s wait. BuryAndDrawVfx builds this whole
 * chain inside the constructor, so the fields must already be set.
 */
using System.Collections.Generic;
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
				public class PlayerMulliganSwapVfx : SequentialVfxPlayer
				{
					/// <summary>
					/// GetCardRotZ picks between these by _isPlayer for the final Z rotation of a
					/// returned card.
					/// </summary>
					private const float CARD_ROT_Z_PLAYER = 280.0f;
					private const float CARD_ROT_Z_OPPONENT = -100.0f;

					private IList<BattleCardBase> m_changeList;

					private List<BattleCardBase> _drawCards;

					private List<int> _posIndexList;

					private bool _isPlayer = true;

					public PlayerMulliganSwapVfx(List<BattleCardBase> newCards, List<int> posList, IList<BattleCardBase> oldCards, bool isPlayer)
					{
						this._drawCards = newCards;
						this.m_changeList = oldCards;
						this._posIndexList = posList;
						this._isPlayer = isPlayer;

						// Wrapped in an InstantVfx so the re-parenting happens when the sequence
						// reaches it, not during construction.
						this.Register(InstantVfx.Create(() => PrepareBuryCard()));
						this.Register(BuryAndDrawVfx());
					}

					private VfxBase BuryAndDrawVfx()
					{
						var cardWidth = (Screen.width / (float)Screen.height) * 0.9f;
						var ret = SequentialVfxPlayer.Create();
						var lastVfx = ParallelVfxPlayer.Create();

						lastVfx.Register(BattleManagerBase.GetIns().LoadCardResources(_drawCards, false));
						lastVfx.Register(this.ReturnOldCardsVfx());

						var multiVfx = ParallelVfxPlayer.Create();
						for (var i = 0; i < _drawCards.Count; i++)
						{
							// Three fixed slots span cardWidth. With cardWidth 1.6, position
							// indices 0, 1 and 2 give x of about -0.53, 0 and 0.53. _posIndexList
							// needs an entry for every new card.
							var toPos = new Vector3((cardWidth / 3) * _posIndexList[i] + (cardWidth / 3) * 0.5f - cardWidth * 0.5f, -0.19f, -0.8499999f);
							multiVfx.Register(_drawCards[i].Draw(toPos));
						}
						// Sits in the same parallel group as the return moves, so the sound starts
						// together with them.
						lastVfx.Register(InstantVfx.Create(() => GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.MULLIGAN_CARD_RETURN, false)));
						ret.Register(lastVfx);
						ret.Register(multiVfx);

						ret.Register(WaitVfx.Create(0.2f));
						return ret;
					}

					private void PrepareBuryCard()
					{
						foreach (var card in m_changeList)
						{
							card.BattleCardView.GameObject.SetActive(false);
							card.BattleCardView.GameObject.transform.parent = BattleManagerBase.GetIns().PCardPlace.transform;
							MotionUtils.SetLayerAll(card.BattleCardView.GameObject, 10);
							card.BattleCardView.GameObject.SetActive(true);
						}
					}

					private VfxBase ReturnOldCardsVfx()
					{
						var ret = ParallelVfxPlayer.Create();
						foreach (var card in m_changeList)
						{
							ret.Register(this.MoveCardToDeck(card));
						}
						return ret;
					}

					private VfxBase MoveCardToDeck(BattleCardBase card)
					{
						// The holder position is read now, while the constructor builds the chain,
						// not when the move plays.
						var pos = GetCardHolderPos();
						var ret = SequentialVfxPlayer.Create();
						ret.Register(InstantVfx.Create(delegate
						{
							// During recovery the card snaps to the holder at once. Otherwise it
							// tweens over 0.5s, which matches the 0.5s wait registered below.
							if (BattleManagerBase.GetIns().IsRecovery)
							{
								card.BattleCardView.GameObject.transform.localPosition = pos;
								card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(0, 180, GetCardRotZ());
							}
							else
							{
								iTween.MoveTo(card.BattleCardView.GameObject, iTween.Hash(
									"position", pos,
									"time", 0.5f,
									"islocal", true,
									"easetype", iTween.EaseType.easeInOutCubic));
								iTween.RotateTo(card.BattleCardView.GameObject, iTween.Hash(
									"x", 0f,
									"y", 180f,
									"z", GetCardRotZ(),
									"time", 0.5f,
									"islocal", true,
									"easetype", iTween.EaseType.easeInOutCubic));
							}
						}));
						ret.Register(InstantVfx.Create(delegate
						{
							//効果音
							GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_HAND_MOVE_CENTER, false);
						}));
						ret.Register(WaitVfx.Create(0.5f));
						ret.Register(InstantVfx.Create(delegate
						{
							var obj = card.BattleCardView.GameObject;
							// Stops any tween still running on the card before hiding it.
							iTween.Stop(obj);
							obj.SetActive(false);
						}));
						return ret;
					}

					private Vector3 GetCardHolderPos()
					{
						if (!_isPlayer)
						{
							return BattleManagerBase.GetIns().ECardHolder.transform.localPosition;
						}
						return BattleManagerBase.GetIns().CardHolder.transform.localPosition;
					}

					private float GetCardRotZ()
					{
						if (!_isPlayer)
						{
							return CARD_ROT_Z_OPPONENT;
						}
						return CARD_ROT_Z_PLAYER;
					}
				}
			}
		}
	}
}
