/*
 * Stages token cards as they are added to the deck, then sends them into it. The cards are stacked
 * at a fixed local pose and the spawn effect plays. The top token flips face up. The whole group
 * then spreads out, gathers back to one spot and moves into the deck. The constructor queues these
 * steps on this spread-out player in that fixed order. During recovery it returns before
 * registering anything, so the effect plays empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class AddTokenDeckVfx : SpreadOutVfx
	{
		protected const float CARD_UN_SORT_TIME = 0.2f;

		public AddTokenDeckVfx (List<BattleCardBase> drawList, VfxBase spawnEffectVfx, BattlePlayerBase selfBattlePlayer, VfxBase skillOrDestroyVfx, bool isVisible)
		{
			// Checked before anything else so that recovery never touches drawList or the card
			// views.
			if (selfBattlePlayer.BattleMgr.IsRecovery) {
				return;
			}
			// Last throws on an empty list, so drawList must hold at least one card.
			BattleCardBase lastToken = drawList.Last<BattleCardBase> ();
			SequentialVfxPlayer drawTokenPlayer = SequentialVfxPlayer.Create (new VfxBase[0]);
			this._isVisible = isVisible;
			drawTokenPlayer.Register<InstantVfx> (InstantVfx.Create (delegate {
				int lastIndex = drawList.Count - 1;
				for (int i = lastIndex; i >= 0; i--) {
					BattleCardBase card = drawList [i];
					// Cards are stacked back to front. With three cards lastIndex is 2, so card 2
					// gets z -330, card 1 gets -325 and card 0 gets -320.
					card.BattleCardView.GameObject.transform.localPosition = new Vector3 (0f, -50f, -330f + (lastIndex - i) * 5f);
					card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler (-10f, this.GetRotationY, 1.5f);
				}
			}));
			drawTokenPlayer.Register<VfxBase> (spawnEffectVfx);
			drawTokenPlayer.Register<InstantVfx> (InstantVfx.Create (delegate {
				// Starts the last token turned about -180 on y. It then tweens back to the shared
				// rotation over 0.2 s, and the WaitVfx below covers that time.
				lastToken.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler (10f, -180f, 1.5f);
				lastToken.BattleCardView.GameObject.SetActive (true);
				iTween.RotateTo (lastToken.BattleCardView.GameObject, iTween.Hash (new object[]
				{
					"x",
					-10f,
					"y",
					this.GetRotationY,
					"time",
					0.2f,
					"islocal",
					true,
					"easetype",
					iTween.EaseType.easeOutExpo
				}));
			}));
			drawTokenPlayer.Register<WaitVfx> (WaitVfx.Create (0.2f));
			this.Register<SequentialVfxPlayer> (drawTokenPlayer);
			this.Register<VfxBase> (this.CreateSpreadOutVfx (drawList, false));
			this.Register<VfxBase> (this.CreateUnSpreadOutVfx (drawList));
			this.Register<VfxBase> (selfBattlePlayer.MoveToDeck (drawList));
		}

		/// <summary>
		/// Moves every card to the same sort position, slot 0 of 1, over 0.2 s, so the spread cards
		/// collapse onto one point before the move to the deck.
		/// </summary>
		private VfxBase CreateUnSpreadOutVfx (List<BattleCardBase> drawList)
		{
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create (new VfxBase[0]);
			if (BattleManagerBase.GetIns ().IsRecovery) {
				return sequentialVfxPlayer;
			}
			ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create (new VfxBase[0]);
			for (int i = 0; i < drawList.Count; i++) {
				int index = i;
				parallelVfxPlayer.Register<InstantVfx> (InstantVfx.Create (delegate {
					iTween.MoveTo (drawList [index].BattleCardView.GameObject, iTween.Hash (new object[]
					{
						"position",
						this.GetSortPosition (drawList, 0, 1),
						"time",
						0.2f,
						"islocal",
						true,
						"easetype",
						iTween.EaseType.easeInOutQuad
					}));
				}));
			}
			// With a single card there is nothing to gather, so an empty sequence is returned.
			if (drawList.Count > 1) {
				sequentialVfxPlayer.Register<ParallelVfxPlayer> (parallelVfxPlayer);
			}
			return sequentialVfxPlayer;
		}
	}
}
