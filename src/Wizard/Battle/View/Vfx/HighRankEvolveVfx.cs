/*
 * Plays the full animation for evolving a card on the field. The constructor registers a long
 * chain of steps on this object, with timed waits between them. Input and turn UI are locked
 * first. Effect assets load in parallel behind a loading screen. The card is lifted toward the
 * camera, turned, shaken and shown with its evolved art and stats, then dropped back to its field
 * slot. Touch is restored last. Several locals are captured by the step delegates and filled in by
 * earlier steps for later ones to read: the loaded effect objects, the card's starting local
 * position and its final global position.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class HighRankEvolveVfx : EvolveVfxBase
	{
		/// <summary>
		/// Seconds each class emotion is shown; passed to every PlayEmotion call below.
		/// </summary>
		private readonly float SHOW_EMOTION_TIME = 3f;

		/// <summary>
		/// Added to the card's position when placing the second effect, pulling it 0.01 toward the
		/// camera on z.
		/// </summary>
		private readonly Vector3 EFFECT_POSITION_OFFSET = new Vector3(0f, 0f, -0.01f);

		/// <summary>
		/// Input blocker held between the lock and unlock calls of ToggleTouchable; null while
		/// input is allowed.
		/// </summary>
		private CanNotTouchCardVfx _canNotTouchCardVfx;

		/// <summary>
		/// Read once at construction, so the turn-end, menu and log buttons are changed only if
		/// this evolution began on the viewing player's turn.
		/// </summary>
		private bool _isSelfTurn;

		public HighRankEvolveVfx(BattleCardBase card, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr, bool isNotConsumeEp = false)
		{
			// Sampled here, before ToggleTouchable(false) on the next lines reads it.
			_isSelfTurn = BattleManagerBase.GetIns().BattlePlayer.IsSelfTurn;
			CardTemplate cardTemplate = card.BattleCardView.CardTemplate;
			Vector3 cardPos = Vector3.zero;
			GameObject effect1GameObject = null;
			GameObject effect2GameObject = null;
			GameObject effect3GameObject = null;
			Vector3 cardFinalGlobalPosition = Vector3.zero;
			// Runs now, at construction time, not as a queued step, so input is blocked as soon as
			// this object is built.
			ToggleTouchable(false);
			Register(InstantVfx.Create(delegate
			{
				BattleManagerBase ins = BattleManagerBase.GetIns();
				if (card.SelfBattlePlayer.IsPlayer)
				{
					ins.BattlePlayer.PlayerBattleView.TurnEndButtonUI.HideBtn();
					ins.BattleUIContainer.DisableMenu(false);
					Wizard.Battle.UI.BattleLogManager.GetInstance().DisableButton();
				}
				// The detail panel is closed only if it is showing this card.
				if (ins.DetailMgr.DetailPanelControl._card == card)
				{
					ins.BattlePlayer.PlayerBattleView.HideDetailPanel();
				}
				// Only in watch mode with a network watch manager is an immediate position reset
				// run for the card.
				if (GameMgr.GetIns().IsWatchBattle && ins is NetworkWatchBattleMgr networkWatchBattleMgr)
				{
					ins.VfxMgr.RegisterImmediateVfx(networkWatchBattleMgr.CreateVfxResetPositionByCardBase(card));
				}
			}));
			Register(InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_EVO_4, card.BattleCardView.GameObject.transform.position);
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_SELECT_3, isLoop: false);
			}));
			CardParameter baseParameter = card.BaseParameter;
			// An empty EvolEffectPath array gives an empty name; that empty name is still passed
			// to the resource loader and to the later playback step.
			string myEffectName = ((baseParameter.EvolEffectPath.Length != 0) ? baseParameter.EvolEffectPath[0] : "");
			// All four loads run in parallel. The three effect callbacks store their objects in
			// the captured locals, which later steps read through lambdas at play time.
			ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create(new WaitLoadResourceVfx(new string[1] { Cute.Toolbox.ResourcesManager.GetAssetTypePath(myEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false) }, delegate
			{
			}), new WaitLoadEffectVfx("cmn_card_evo_1", delegate(GameObject e)
			{
				effect1GameObject = e;
			}), new WaitLoadEffectVfx("cmn_card_evo_2", delegate(GameObject e)
			{
				effect2GameObject = e;
			}), new WaitLoadEffectVfx("cmn_card_evo_3_2", delegate(GameObject e)
			{
				effect3GameObject = e;
			}));
			// Wraps the parallel load in a loading-screen effect, so the chain waits here until
			// loading ends.
			VfxBase p = UIManager.GetInstance().CreateNowLoadingVfx(parallelVfxPlayer);
			Register(p);
			Register(InstantVfx.Create(delegate
			{
				card.BattleCardView._inPlayFrameEffect.HideFrameEffect();
			}));
			BattlePlayerBase selfBattlePlayer = card.SelfBattlePlayer;
			Register(new UpdateEpVfx(selfBattlePlayer.BattleView, selfBattlePlayer.CurrentEpCount, selfBattlePlayer.EvolveWaitTurnCount));
			Register(InstantVfx.Create(delegate
			{
				selfBattlePlayer.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off";
			}));
			Register(CreateEvolveTrailEffect(card, isNotConsumeEp));
			ParallelVfxPlayer startEmotionVfx = ParallelVfxPlayer.Create(Array.Empty<VfxBase>());
			// Cycles 1, 2, 3 as the cumulative count grows: a count of 1 gives 1, 4 gives (3 % 3)
			// + 1 = 1, 5 gives 2. A count of 0 gives -1 % 3 + 1 = 0, which falls to the default
			// EVOLUTION_1 case.
			int evolutionCount = (card.SelfBattlePlayer._cumulativeEvolutionCount - 1) % 3 + 1;
			string evolReplaceColor = "";
			// With the evolve skin, the first evolution stays at 1. Later ones alternate between 2
			// and 3 by parity: count 2 gives 2, 3 gives 3, 4 gives 2. They also pass replace color
			// "2" to the skin sound.
			if (GameMgr.GetIns().GetDataMgr().IsEvolveSkin(true))
			{
				if (card.SelfBattlePlayer._cumulativeEvolutionCount == 1)
				{
					evolutionCount = 1;
				}
				else
				{
					evolutionCount = card.SelfBattlePlayer._cumulativeEvolutionCount % 2 + 2;
					evolReplaceColor = "2";
				}
			}
			switch (evolutionCount)
			{
			case 2:
				startEmotionVfx.Register(card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_2, SHOW_EMOTION_TIME));
				break;
			case 3:
				startEmotionVfx.Register(card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_3, SHOW_EMOTION_TIME));
				break;
			default:
				startEmotionVfx.Register(card.SelfBattlePlayer.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.EVOLUTION_1, SHOW_EMOTION_TIME));
				break;
			}
			ClassBattleCardBase classCard = card.SelfBattlePlayer.Class;
			// Uses the player's or the enemy's skin id, depending on which side owns the card.
			int id = (card.SelfBattlePlayer.IsPlayer ? GameMgr.GetIns().GetDataMgr().GetPlayerSkinId() : GameMgr.GetIns().GetDataMgr().GetEnemySkinId());
			startEmotionVfx.Register(classCard.ClassBattleCardView.ClassCharacter.PlaySkinEvolveSe(id.ToString(), evolReplaceColor));
			int evolutionDelayFrame = GameMgr.GetIns().GetDataMgr().GetEvolutionDelayFrame(true);
			int frameRate = Cute.Toolbox.QualityManager.GetFrameRate();
			// The frame delay becomes seconds: 30 frames at 60 fps waits 0.5 s. The wait is
			// skipped if either value is zero or negative.
			if (evolutionDelayFrame > 0 && frameRate > 0)
			{
				startEmotionVfx.Register(WaitVfx.Create((float)evolutionDelayFrame / frameRate));
			}
			// StartOutFrame here pairs with StartIntoFrame near the end of the chain.
			startEmotionVfx.Register(SequentialVfxPlayer.Create(WaitVfx.Create(0.04f), InstantVfx.Create(delegate
			{
				classCard.ClassBattleCardView.StartOutFrame();
			})));
			// The emotion group is handed to the battle manager's immediate queue when this step
			// plays, rather than registered on this chain.
			Register(InstantVfx.Create(delegate
			{
				card.SelfBattlePlayer.BattleMgr.VfxMgr.RegisterImmediateVfx(startEmotionVfx);
			}));
			// Computed once at construction from the current camera aspect: 16:9 gives about 1.778
			// × 0.667 × -0.46 ≈ -0.545 on x.
			float x = BattleManagerBase.GetIns().Camera.Camera.aspect * 0.667f * -0.46f;
			Vector3 cardToPos = new Vector3(x, -0.125f, -1.2f);
			Register(ParallelVfxPlayer.Create(InstantVfx.Create(delegate
			{
				// Effect 1 uses layer 10, the same layer the card returns to at the end. Effect 2,
				// effect 3 and the lifted card all use layer 31.
				GameObjectExtension.SetLayer(effect1GameObject, 10, true);
				GameObjectExtension.SetLayer(effect2GameObject, 31, true);
				// Writing through a MainModule copy changes the particle system itself. The 0.65
				// factor matches the card scale set below.
				ParticleSystem.MainModule effect2Main = effect2GameObject.GetComponent<ParticleSystem>().main;
				effect2Main.startSizeMultiplier *= 0.65f;
				foreach (Transform child in effect2GameObject.transform)
				{
					ParticleSystem childParticleSystem = child.GetComponent<ParticleSystem>();
					if (childParticleSystem != null)
					{
						ParticleSystem.MainModule childMain = childParticleSystem.main;
						childMain.startSizeMultiplier *= 0.65f;
					}
				}
				GameObjectExtension.SetLayer(effect3GameObject, 31, true);
				card.BattleCardView.GameObject.transform.localScale = 0.65f * Vector3.one;
				// Saves the card's local position before it moves; the drop step restores it.
				cardPos = card.BattleCardView.GameObject.transform.localPosition;
				card.BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeIn();
				card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(new Vector3(-10f, 180f, 0f));
				// Stops any running tween on the wrap object and zeroes its local transform, so
				// the move below starts from a clean pose.
				iTween.Stop(card.BattleCardView.CardWrapObject);
				card.BattleCardView.CardWrapObject.transform.localPosition = Vector3.zero;
				card.BattleCardView.CardWrapObject.transform.localRotation = Quaternion.identity;
				// Shows the pre-evolution base attack and life. The evolved values are written
				// after the image change.
				card.BattleCardView.UpdateOffence(card.BaseParameter.Atk);
				card.BattleCardView.UpdateLife(card.BaseParameter.Life);
				iTween.MoveTo(card.BattleCardView.GameObject, iTween.Hash("position", cardToPos, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));
				OpenCardVfx.RotateToAndShowCardName(card.BattleCardView, iTween.Hash("y", 0, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
			}), new PlayEffectVfx(() => effect1GameObject, card.BattleCardView.GameObject.transform), WaitVfx.Create(0.25f)));
			Register(InstantVfx.Create(delegate
			{
				cardTemplate.NormalCardBaseMeshTemp.gameObject.SetActive(value: true);
				cardTemplate.CardNormalTemp.gameObject.SetActive(value: true);
				cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(value: false);
				cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(value: false);
				cardTemplate.NormalAtkLabelTemp.gameObject.SetActive(value: true);
				cardTemplate.NormalLifeLabelTemp.gameObject.SetActive(value: true);
				cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(value: false);
				cardTemplate.SkillIconTemp.gameObject.SetActive(value: false);
				card.BattleCardView.InPlayModelActive = false;
				// Moves the card under the evolve holder, off its field parent, and onto layer 31
				// with the effects.
				card.BattleCardView.GameObject.transform.SetParent(BattleManagerBase.GetIns().EvolveCardHolder.transform);
				MotionUtils.SetLayerAll(card.BattleCardView.GameObject, 31);
				// Turning the object off and on makes Unity run the disable and enable handlers of
				// its components after the reparent.
				card.BattleCardView.GameObject.SetActive(value: false);
				card.BattleCardView.GameObject.SetActive(value: true);
			}));
			Register(WaitVfx.Create(0.25f));
			ParallelVfxPlayer shakeVfx = ParallelVfxPlayer.Create(Array.Empty<VfxBase>());
			// Five camera shakes whose strength grows by 0.02 per step, from 0 to 0.08. Their
			// third argument grows by 0.1 per step.
			for (int i = 0; i < 5; i++)
			{
				shakeVfx.Register(card.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * (i * 0.02f), 0.1f, i * 0.1f));
			}
			// The position lambda reads the card's position when the effect plays, not when it is
			// built.
			shakeVfx.Register(new PlayEffectVfx(() => effect2GameObject, () => card.BattleCardView.Transform.position + EFFECT_POSITION_OFFSET));
			Register(shakeVfx);
			Register(InstantVfx.Create(delegate
			{
				iTween.Stop(card.BattleCardView.GameObject);
				card.BattleCardView.Transform.localScale = 0.65f * Vector3.one;
			}));
			Register(WaitVfx.Create(0.3f));
			Register(InstantVfx.Create(delegate
			{
				card.BattleCardView.CardWrapObject.SetActive(value: false);
				card.BattleCardView.UpdateParameterView(card.Atk, card.Life, card.Cost, card.BaseParameter.CardName, card.IsInplay, isShowTMInCardName: false, isShowTMInClassName: false);
			}));
			Register(new EvolveImageChangeVfx(card, resourceMgr));
			// The name change step is added only for choice-evolution cards.
			if (card.IsChoiceEvolutionCard)
			{
				Register(new EvolveNameChangeVfx(card));
			}
			Register(InstantVfx.Create(delegate
			{
				// The labels now show the evolved attack and life from the base parameter.
				cardTemplate.NormalAtkLabelTemp.text = baseParameter.EvoAtk.ToString();
				cardTemplate.NormalLifeLabelTemp.text = baseParameter.EvoLife.ToString();
				card.BattleCardView.UpdateCostWithoutFixedUse(baseParameter.Cost);
				cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(value: false);
				cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(value: false);
				cardTemplate.SkillIconTemp.gameObject.SetActive(value: false);
				cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(value: false);
				cardTemplate.FieldEvolMeshTemp.gameObject.SetActive(value: false);
				card.BattleCardView.CardWrapObject.SetActive(value: false);
				card.BattleCardView.InPlayModelActive = false;
			}));
			Register(card.BattleCardView.m_BattleCamera.ShakeComplete());
			Register(ParallelVfxPlayer.Create(InstantVfx.Create(delegate
			{
				iTween.Stop(card.BattleCardView.GameObject);
				// Snaps the card to the lifted position and faces it forward. iTween RotateBy
				// counts whole turns, so 0.97 here plus 0.05 later is about 367° about y.
				card.BattleCardView.GameObject.transform.position = cardToPos;
				card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(new Vector3(-10f, 0f, 0f));
				iTween.RotateBy(card.BattleCardView.GameObject, iTween.Hash("y", 0.97f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
			}), new PlayEffectVfx(() => effect3GameObject, card.BattleCardView.GameObject.transform)));
			Register(InstantVfx.Create(delegate
			{
				card.BattleCardView.CardWrapObject.SetActive(value: true);
			}));
			Register(WaitVfx.Create(0.3f));
			Register(InstantVfx.Create(delegate
			{
				iTween.RotateBy(card.BattleCardView.GameObject, iTween.Hash("y", 0.05f, "time", 1.2f, "easetype", iTween.EaseType.easeOutQuad));
			}));
			Register(WaitVfx.Create(1f));
			// An extra 0.2 s is waited only when the frame rate is exactly 60.
			if (Cute.Toolbox.QualityManager.GetFrameRate() == 60)
			{
				Register(WaitVfx.Create(0.2f));
			}
			Register(InstantVfx.Create(delegate
			{
				classCard.ClassBattleCardView.StartIntoFrame();
			}));
			Register(WaitVfx.Create(0.2f));
			Register(InstantVfx.Create(delegate
			{
				card.BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeOut();
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_CARD_DROP, isLoop: false);
				card.BattleCardView.GameObject.transform.localScale = 0.5f * Vector3.one;
				// Restores the local position saved in the lift step, at scale 0.5. ScaleAdd below
				// then grows each axis by 0.5, back to about 1.0.
				card.BattleCardView.GameObject.transform.localPosition = cardPos;
				card.BattleCardView.GameObject.transform.rotation = Quaternion.identity;
				card.BattleCardView.CardWrapObject.SetActive(value: false);
				GameObject cardSetEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_2, cardToPos).GetGameObjIns();
				cardSetEffect.transform.rotation = Quaternion.identity;
				iTween.ScaleAdd(card.BattleCardView.GameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "z", 0.5f, "time", 0.01f, "easetype", iTween.EaseType.easeInOutExpo));
			}));
			Register(new EvolveUnitMaskCardInPlayVfx(card.BattleCardView, true));
			Register(InstantVfx.Create(delegate
			{
				GameObject fallingEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_3, cardToPos).GetGameObjIns();
				float angle = UnityEngine.Random.value * 360f;
				// Sets the captured final position. The field effect, the evolve effect lambda,
				// the landing move and the landing effect all read it, so they must play after
				// this step.
				cardFinalGlobalPosition = card.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(card.BattleCardView, isGlobal: true);
				// A random angle offsets the Bezier control point, so the falling effect curves in
				// a different direction each time along 10 path points.
				Vector3 b = cardFinalGlobalPosition + (Vector3)MotionUtils.GetPositionByAngle(angle);
				Vector3[] path = MotionUtils.GetBezierQuad(fallingEffect.transform.position, b, cardFinalGlobalPosition, 10);
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_FALL, isLoop: false);
				iTween.MoveTo(fallingEffect, iTween.Hash("path", path, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad));
			}));
			Register(WaitVfx.Create(0.4f));
			// Shake strength scales with cost: a cost of 5 gives 0.15 on each axis.
			Register(ParallelVfxPlayer.Create(card.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * (card.Cost * 0.03f), 0.3f), InstantVfx.Create(delegate
			{
				card.BattleCardView.m_BackGround.StartFieldSetEffect(cardFinalGlobalPosition);
			})));
			EffectMgr.EngineType evoEffectType = baseParameter.EvoEffectType;
			string mySeName = ((baseParameter.EvolSePath.Length != 0) ? baseParameter.EvolSePath[0] : "");
			// The final position is passed as a lambda because it is only known once the falling
			// step has run.
			Register(new BattleEffectPlaybackVfx(myEffectName, evoEffectType, mySeName, (EffectBattle effectBattle) => new EvolveEffectBattleVfx(effectBattle, card.BattleCardView, resourceMgr, () => cardFinalGlobalPosition)));
			Register(new WaitLoadVoiceResourceVfx(card.BattleCardView, card.BattleCardView.VoiceInfo.VoiceId));
			Register(new PlayCRISoundVfx(card.BattleCardView, card.BattleCardView.VoiceInfo.GetEvolutionVoice().Voice));
			Register(ParallelVfxPlayer.Create(RefreshAttackAndHealthAfterEvolve(card), InstantVfx.Create(delegate
			{
				// Returns the card to its owner's set-deck parent and to layer 10. It then tilts
				// the card by a random angle of -20 to 20 degrees on x and y while it rises to z
				// -0.2.
				card.BattleCardView.GameObject.transform.SetParent(BattleManagerBase.GetIns().GetBattlePlayer(card.IsPlayer).BattleView.SetDeck.transform);
				MotionUtils.SetLayerAll(card.BattleCardView.GameObject, 10);
				GameObject cardObject = card.BattleCardView.GameObject;
				Vector3 eulerAngles = new Vector3(UnityEngine.Random.value * 40f - 20f, UnityEngine.Random.value * 40f - 20f, 0f);
				cardObject.transform.position = cardFinalGlobalPosition;
				cardTemplate.SkillIconTemp.gameObject.SetActive(value: false);
				card.BattleCardView.CardWrapObject.SetActive(value: true);
				iTween.MoveTo(card.BattleCardView.GameObject, iTween.Hash("z", -0.2f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
				iTween.RotateTo(card.BattleCardView.GameObject, iTween.Hash("rotation", eulerAngles, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
			})));
			Register(InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_LANDING, isLoop: false);
			}));
			Register(InstantVfx.Create(delegate
			{
				Vector3 position = cardFinalGlobalPosition;
				position.y -= 0.02f;
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_LANDING_1, position);
			}));
			Register(SequentialVfxPlayer.Create(card.BattleCardView.m_BattleCamera.ShakeComplete()));
			Register(InstantVfx.Create(delegate
			{
			}));
			Register(WaitVfx.Create(0.1f));
			Register(new FallToGroundVfx(card.BattleCardView.GameObject));
			Register(WaitVfx.Create(0.3f));
			// Waits for as long as the evolution voice asks before the field is rearranged.
			Register(WaitVfx.Create(card.BattleCardView.VoiceInfo.GetEvolutionVoice().WaitTime));
			Register(card.SelfBattlePlayer.BattleView.InPlayView.OneTimeRearrangeInplay(0.1f));
			Register(WaitVfx.Create(0.1f));
			Register(InstantVfx.Create(delegate
			{
				// The last step lifts the input lock taken at construction.
				ToggleTouchable(on: true);
			}));
		}

		/// <summary>
		/// With on true, the held blocker is ended and cleared. Otherwise a blocker is created and
		/// registered only if none is held, so repeated lock calls do not stack. Button and menu
		/// state changes only when _isSelfTurn is set.
		/// </summary>
		private void ToggleTouchable(bool on)
		{
			BattleManagerBase ins = BattleManagerBase.GetIns();
			IPlayerView playerBattleView = BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView;
			if (on && _canNotTouchCardVfx != null)
			{
				_canNotTouchCardVfx.End();
				_canNotTouchCardVfx = null;
			}
			else if (_canNotTouchCardVfx == null)
			{
				_canNotTouchCardVfx = new CanNotTouchCardVfx(isThrough: true);
				ins.VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
			}
			if (!_isSelfTurn)
			{
				return;
			}
			if (on)
			{
				playerBattleView.ShowTurnEndButton(isActive: true);
				ins.BattleUIContainer.EnableMenu();
				Wizard.Battle.UI.BattleLogManager.GetInstance().EnableButton();
			}
			else
			{
				playerBattleView.TurnEndButtonUI.HideBtn();
				ins.BattleUIContainer.DisableMenu(false);
				Wizard.Battle.UI.BattleLogManager.GetInstance().DisableButton();
			}
		}
	}
}
