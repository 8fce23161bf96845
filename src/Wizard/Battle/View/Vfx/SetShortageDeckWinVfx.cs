/*
 * Plays the deck-out win reveal on one side's deck card. The card is lifted in front of the board,
 * turned and given a new texture, then returned to where it started. Outside forecast, the
 * constructor builds one sequence and registers it; during recovery it only applies the final
 * texture. Two effects load in parallel behind a now-loading step. Their objects reach the later
 * play steps through captured locals, and the position and angles recorded up front are what the
 * closing steps return to.
 */
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class SetShortageDeckWinVfx : SequentialVfxPlayer
	{
		private static readonly float MOVE_TIME = 1f;

		private static readonly float TURN_TIME_1 = 0.5f;

		private static readonly float TURN_TIME_2 = 1.2f;

		private static readonly float END_WAIT_TIME = 1.5f;

		private static readonly float END_MOVE_TIME = 1f;

		/// <summary>
		/// Fraction used for both time and distance on the first and last legs: 0.25 of the 1 s
		/// move covers 25% of the way out, and the return ends with the same 0.25 s linear leg.
		/// </summary>
		private static readonly float MOVE_INTERMEDIATE_TIME = 0.25f;

		public static readonly Vector3 CARD_EFFECT_POSITION = new Vector3(0f, -50f, -500f);

		public static readonly Vector3 CARD_EFFECT_ROTATION = new Vector3(-10f, 0f, 0f);

		public static readonly Vector3 HALF_ROTATE_Y = new Vector3(0f, 180f, 0f);

		/// <summary>
		/// iTween RotateBy counts in whole turns, so 0.25 is a quarter turn about Y; the middle and
		/// end steps add 0.22 and 0.05 turns.
		/// </summary>
		private static readonly float START_CARD_ROTATE_Y = 15f / 60f;

		private static readonly float MIDDLE_CARD_ROTATE_Y = 0.22f;

		private static readonly float END_CARD_ROTATE_Y = 1f / 20f;

		public SetShortageDeckWinVfx(bool isPlayer)
		{
			if (!BattleManagerBase.IsForecast)
			{
				BattleManagerBase ins = BattleManagerBase.GetIns();
				GameObject card = null;
				GameObject holderObject = (isPlayer ? ins.CardHolder : ins.ECardHolder);
				if (holderObject.transform.childCount <= 0)
				{
					return;
				}
				// Expects a child at index GetMaxDeckCount(isPlayer); the childCount check above
				// only rules out an empty holder.
				card = holderObject.transform.GetChild(ins.GetMaxDeckCount(isPlayer)).gameObject;
				if (card != null)
				{
					Transform cardTransform = card.transform;
					Vector3 localPosition = cardTransform.localPosition;
					Vector3 localEulerAngles = cardTransform.localEulerAngles;
					Vector3 intermediatePosition = cardTransform.localPosition;
					if (ins.IsRecovery || ins.IsPreRecovery)
					{
						card.GetComponent<MeshRenderer>().material.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeve_deckout_win", ResourcesManager.AssetLoadPathType.BattleTexture, true), isCache: true, isAsync: false) as Texture;
						return;
					}
					GameObject effect1GameObject = null;
					GameObject effect2GameObject = null;
					// The callbacks store the loaded objects; PlayEffectVfx reads them through
					// lambdas, so it gets them only after the loading step has run.
					ParallelVfxPlayer loadVfx = ParallelVfxPlayer.Create(new WaitLoadEffectVfx("stt_deckout_change_1", delegate(GameObject e)
					{
						effect1GameObject = e;
					}), new WaitLoadEffectVfx("stt_deckout_change_2", delegate(GameObject e)
					{
						effect2GameObject = e;
					}));
					SequentialVfxPlayer sequenceVfx = SequentialVfxPlayer.Create(UIManager.GetInstance().CreateNowLoadingVfx(loadVfx), InstantVfx.Create(delegate
					{
						cardTransform.SetParent(ins.BtlContainer.transform);
						// Moves a quarter of the way to CARD_EFFECT_POSITION in a quarter of
						// MOVE_TIME: for a local y of -130, target y = -50*0.25 + -130*0.75 =
						// -110.
						iTween.MoveTo(card, iTween.Hash("x", CARD_EFFECT_POSITION.x * MOVE_INTERMEDIATE_TIME + cardTransform.localPosition.x * (1f - MOVE_INTERMEDIATE_TIME), "y", CARD_EFFECT_POSITION.y * MOVE_INTERMEDIATE_TIME + cardTransform.localPosition.y * (1f - MOVE_INTERMEDIATE_TIME), "time", MOVE_TIME * MOVE_INTERMEDIATE_TIME, "islocal", true, "easetype", iTween.EaseType.linear));
						iTween.RotateTo(card, iTween.Hash("rotation", CARD_EFFECT_ROTATION, "time", MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
					}), WaitVfx.Create(MOVE_TIME * MOVE_INTERMEDIATE_TIME), InstantVfx.Create(delegate
					{
						// Stored as a world position because the card is back under the holder
						// when it returns, and the return move uses islocal false.
						intermediatePosition = cardTransform.position;
						iTween.MoveTo(card, iTween.Hash("position", CARD_EFFECT_POSITION, "time", MOVE_TIME * (1f - MOVE_INTERMEDIATE_TIME), "islocal", true, "easetype", iTween.EaseType.easeOutQuart));
					}), WaitVfx.Create(MOVE_TIME / 2f - MOVE_TIME * MOVE_INTERMEDIATE_TIME), ParallelVfxPlayer.Create(WaitVfx.Create(MOVE_TIME / 2f), new PlayEffectVfx(() => effect1GameObject, () => card.transform.position)), InstantVfx.Create(delegate
					{
						// By here 0.25 + 0.25 + 0.5 = 1 s have passed, so the move and the 1 s
						// tilt have run their course; Stop clears anything left before the turn.
						iTween.Stop(card);
						iTween.RotateBy(card, iTween.Hash("y", START_CARD_ROTATE_Y, "time", TURN_TIME_1 / 2f, "easetype", iTween.EaseType.easeInQuint));
					}), WaitVfx.Create(TURN_TIME_1 / 2f), ParallelVfxPlayer.Create(InstantVfx.Create(delegate
					{
						// The texture swap, the 180 degree flip and the second effect all happen
						// in one step, between the two halves of the first turn.
						card.GetComponent<MeshRenderer>().material.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeve_deckout_win", ResourcesManager.AssetLoadPathType.BattleTexture, true), isCache: true, isAsync: false) as Texture;
						cardTransform.Rotate(HALF_ROTATE_Y);
					}), new PlayEffectVfx(() => effect2GameObject, card.transform)), ParallelVfxPlayer.Create(InstantVfx.Create(delegate
					{
						iTween.RotateBy(card, iTween.Hash("y", MIDDLE_CARD_ROTATE_Y, "time", TURN_TIME_1 / 2f, "easetype", iTween.EaseType.easeOutQuint));
					}), WaitVfx.Create(TURN_TIME_1 / 2f)), InstantVfx.Create(delegate
					{
						iTween.RotateBy(card, iTween.Hash("y", END_CARD_ROTATE_Y, "time", TURN_TIME_2, "easetype", iTween.EaseType.easeOutQuint));
					}), WaitVfx.Create(END_WAIT_TIME), InstantVfx.Create(delegate
					{
						// Reparenting first makes localEulerAngles, recorded relative to the
						// holder, valid again for the local rotation.
						cardTransform.SetParent(holderObject.transform);
						iTween.MoveTo(card, iTween.Hash("position", intermediatePosition, "time", END_MOVE_TIME * (1f - MOVE_INTERMEDIATE_TIME), "islocal", false, "easetype", iTween.EaseType.easeInQuart));
						iTween.RotateTo(card, iTween.Hash("rotation", localEulerAngles, "time", END_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInOutQuint));
					}), WaitVfx.Create(END_MOVE_TIME * (1f - MOVE_INTERMEDIATE_TIME)), InstantVfx.Create(delegate
					{
						iTween.MoveTo(card, iTween.Hash("position", localPosition, "time", END_MOVE_TIME * MOVE_INTERMEDIATE_TIME, "islocal", true, "easetype", iTween.EaseType.linear));
					}));
					Register(sequenceVfx);
				}
			}
		}
	}
}
