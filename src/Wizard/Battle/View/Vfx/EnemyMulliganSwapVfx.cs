/*
 * Animates the opponent's mulligan swap. Returned cards fly back to the opponent's deck holder
 * while replacement cards move from the deck to hand slots. The constructor registers these steps
 * in order: load resources for the new cards, hide their meshes, reparent the old cards, run the
 * return-then-draw sequence, then wait 0.5 s. newCards and posList are paired by index, and each
 * position index picks a slot. During recovery the tweens are skipped: returned cards snap to the
 * deck, and drawn cards are neither activated nor moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Exchange;
using System.Collections;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	// マリガン演出　カード交換
	public class EnemyMulliganSwapVfx : SequentialVfxPlayer
	{
		/// <summary>
		/// Local rotation that each drawn card tweens toward.
		/// </summary>
		private static readonly Vector3 CARD_ROTATION = new Vector3(10f, -180f, 0f);

		private IList<BattleCardBase> m_changeList;
		private IList<int> m_PosIndexList;
		private const float SCREEN_WIDTH = 800f;

		private IList<BattleCardBase> m_drawCards;
		/// <summary>
		/// Spacing between hand slots; slot index 2 lands at X = 180 + 2 × 220 = 620.
		/// </summary>
		private const float CARD_SORT_OFFSET = 220f;
		private const float FIRST_CARD_POSITION_X = 180f;
		private const float CARD_POSITION_Y = 500f;
		private const float CARD_POSITION_Z = -50f;

		public EnemyMulliganSwapVfx(IList<BattleCardBase> newCards, IList<int> posList, IList<BattleCardBase> oldCards
		)
		{
			m_drawCards = newCards;
			m_changeList = oldCards;
			m_PosIndexList = posList;


			Register(ParallelVfxPlayer.Create(//引くカードのロード
				BattleManagerBase.GetIns().LoadCardResources(newCards.ToList())
			));
			Register(HandViewBase.CreateHideCardMeshesVfx(newCards));//引くカードを非表示
			// Runs at play time, after loading and hiding, not while the sequence is being built.
			Register(InstantVfx.Create(() =>//返すカードをカード置き場に移す
			{
				PrepareBuryCard();

			}));
			// 手札戻し-引く
			Register(BuryAndDrawVfx());

			Register(new DelaySetupVfx(() =>
			{
				return WaitVfx.Create(0.5f);
			}));
		}
		/// <summary>
		/// Puts each returned card under the deck holder's parent, so that the holder's
		/// localPosition, used as the tween target in MoveCardBackToDeck, is in the same space as
		/// the card.
		/// </summary>
		private void PrepareBuryCard()
		{
			foreach (var card in m_changeList)
			{
				card.BattleCardView.GameObject.SetActive(false);
				card.BattleCardView.GameObject.transform.parent = BattleManagerBase.GetIns().ECardHolder.transform.parent;
				card.BattleCardView.GameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Places each drawn card at the deck holder's local position, turned to y = 180, so the
		/// draw tweens start from the deck; FIRST_CARD_POSITION_X is used here as an angle.
		/// </summary>
		private void PrepareDrawCard()
		{
			foreach (var card in m_drawCards)
			{
				var cardObject = card.BattleCardView.GameObject;
				cardObject.transform.localPosition = BattleManagerBase.GetIns().ECardHolder.transform.localPosition;
				cardObject.transform.rotation = Quaternion.Euler(new Vector3(0, FIRST_CARD_POSITION_X, 0));
			}
		}

		/// <summary>
		/// All returns run in parallel and must finish before the draw setup runs; then every draw
		/// tween starts at the same time.
		/// </summary>
		private VfxBase BuryAndDrawVfx()
		{
			SequentialVfxPlayer sequence = SequentialVfxPlayer.Create();
			VfxBase returnCardVfx = ReturnOldCardsVfx();
			sequence.Register(returnCardVfx);

			SequentialVfxPlayer drawSequence = SequentialVfxPlayer.Create();
			drawSequence.Register(InstantVfx.Create(() =>
			{
				PrepareDrawCard();
			}));

			ParallelVfxPlayer drawVfx = ParallelVfxPlayer.Create();
			for (int i = 0, length = m_drawCards.Count(); i < length; i++)
			{
				// posList needs at least as many entries as newCards, or ElementAt throws.
				var index = m_PosIndexList.ElementAt(i);
				var card = m_drawCards.ElementAt(i);
				var CardObject = card.BattleCardView.GameObject;

				// Worked out now and captured by the closure, so each card keeps its own target.
				Vector3 position = new Vector3(FIRST_CARD_POSITION_X + (index * CARD_SORT_OFFSET), CARD_POSITION_Y, CARD_POSITION_Z);

				drawVfx.Register(InstantVfx.Create(() =>
				{
					if (BattleManagerBase.GetIns().IsRecovery) return;
					CardObject.SetActive(true);
					iTween.MoveTo(CardObject, iTween.Hash("position", position, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc));
					iTween.RotateTo(CardObject, iTween.Hash("rotation", CARD_ROTATION, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc));
				}));
			}
			drawSequence.Register(drawVfx);
			sequence.Register(drawSequence);
			return sequence;
		}

		/// <summary>
		/// Starts the return of every old card at the same time.
		/// </summary>
		private VfxBase ReturnOldCardsVfx()
		{
			ParallelVfxPlayer player = ParallelVfxPlayer.Create();
			foreach (var card in m_changeList)
			{
				player.Register(MoveCardBackToDeck(card.BattleCardView));
			}

			return player;
		}

		/// <summary>
		/// For one card: tween to the deck holder for 0.5 s, wait 0.5 s, then stop any remaining
		/// tween and deactivate the card.
		/// </summary>
		private VfxBase MoveCardBackToDeck(IBattleCardView view)
		{
			SequentialVfxPlayer sequence = SequentialVfxPlayer.Create();

			// Read while the sequence is being built, so the holder's position at that moment is
			// the target.
			var DeckPosition = BattleManagerBase.GetIns().ECardHolder.transform.localPosition;

			var cardObject = view.GameObject;
			sequence.Register(InstantVfx.Create(() =>
			{
				// Recovery skips the animation and sets the final position and rotation directly.
				if (BattleManagerBase.GetIns().IsRecovery)
				{
					cardObject.transform.localPosition = DeckPosition;
					cardObject.transform.localRotation = Quaternion.Euler(0, FIRST_CARD_POSITION_X, -100);
					return;
				}
				iTween.MoveTo(cardObject, iTween.Hash("position", DeckPosition, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic));
				iTween.RotateTo(cardObject, iTween.Hash("x", 0f, "y", FIRST_CARD_POSITION_X, "z", -100f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic));
			}));

			sequence.Register(new DelaySetupVfx(() =>
			{
				return WaitVfx.Create(0.5f);
			}));

			sequence.Register(InstantVfx.Create(() =>
			{
				var Card = view.GameObject;
				// Clears any tween still on the card before it is hidden.
				iTween.Stop(Card);
				Card.SetActive(false);
			}));

			return sequence;
		}
	}
}
