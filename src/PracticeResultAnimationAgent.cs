/*
 * Plays the end-of-battle result sequence for practice battles as one coroutine. It primes the
 * win, lose or draw title at ten times size and zero alpha, drops it in with sound, then grows the
 * rings and the title effect. Draw, win and loss each pick one title object, background tint and
 * effect. A puzzle loss hands off to the battle-pass gauge and ends the battle into the practice
 * puzzle scene. Otherwise the lottery and reward dialogs, the window slide-in and the class-exp
 * gauge sounds follow, and the battle-pass gauge callback shows the next-scene selector and
 * finishes.
 */
using System.Collections;
using UnityEngine;

public class PracticeResultAnimationAgent : ResultAnimationAgent
{
	public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		// The lottery image is awaited before any result UI appears, so loading is done well
		// before CreateLotteryDialog uses the same data further down.
		if (battleResultControl.ResultReporter.LotteryData.IsEnable)
		{
			yield return LoadLotteryImage(battleResultControl.ResultReporter.LotteryData);
		}
		m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);
		// IsDraw is tested before isWin, so a draw takes the draw branch whatever isWin holds.
		// Every later three-way branch keeps this order.
		if (battleResultControl.IsDraw)
		{
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(true);
			// Starting at scale 10 and alpha 0 lets the step after the 0.1 s wait tween it to
			// scale 1 and alpha 1 over 0.2 s (12/60), which makes the slam-in.
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleDraw.alpha = 0f;
			// Alpha 0 keeps the tinted background invisible until it is tweened up to 0.75 below.
			battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
			// A draw reuses the lose header sprite.
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		else if (isWin)
		{
			battleResultControl.TitleWin.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleWin.gameObject.SetActive(true);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleWin.alpha = 0f;
			battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_win";
		}
		else
		{
			battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(true);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleLose.alpha = 0f;
			battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		battleResultControl.MainPanel.alpha = 1f;
		// 6/60 s is 0.1 s, a six-frame pause at 60 fps before the title animates.
		yield return new WaitForSeconds(6f / 60f);
		if (battleResultControl.IsDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 12f / 60f, 1f);
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 12f / 60f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			// A draw plays the same two lose sounds as a loss.
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}
		else if (isWin)
		{
			TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 12f / 60f, 1f);
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 12f / 60f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
		}
		else
		{
			TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 12f / 60f, 1f);
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 12f / 60f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}
		// The 0.5 s background fade overlaps the title drop. The 0.2 s wait that follows matches
		// the title tween length, so the rings start once the title has landed.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 30f / 60f, 0.75f);
		yield return new WaitForSeconds(12f / 60f);
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 30f / 60f, 1f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 30f / 60f, 1f);
		// Both rings fade in over 0.5 s while scaling to 1 over 2 s with easeOutExpo.
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		if (battleResultControl.IsDraw)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
			// The scale is snapped to exactly 1 before the linear growth to 1.1 over 2 s (120/60),
			// so that growth always starts from the landed size.
			battleResultControl.TitleDraw.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 120f / 60f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		else if (isWin)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);
			battleResultControl.TitleWin.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 120f / 60f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		else
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);
			battleResultControl.TitleLose.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 120f / 60f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		HideEmotionMessage();
		if (battleResultControl.ResultMsgWindowFlag)
		{
			// The special result window runs as a separate coroutine and is not awaited; the 2 s
			// wait below runs alongside it.
			StartCoroutine(battleResultControl.ShowSpecialResultInfo());
		}
		yield return new WaitForSeconds(2f);
		// A loss in a puzzle battle skips the dialogs, the title exit and the exp gauge. The gauge
		// callback finishes the result and returns to the practice puzzle scene, and this
		// coroutine stops here.
		if (BattleManagerBase.GetIns().IsPuzzleMgr && !isWin)
		{
			battleResultControl.SetBattlePassGauge(delegate
			{
				battleResultControl.FinishResult();
				GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.PracticePuzzle);
			});
			yield break;
		}
		if (battleResultControl.IsDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 12f / 60f, 0f);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else
		{
			// The lottery and reward dialogs appear only for a win or a loss, never for a draw.
			// Each is waited on before the title exits.
			if (battleResultControl.ResultReporter.LotteryData.IsEnable)
			{
				yield return CreateLotteryDialog(battleResultControl.ResultReporter.LotteryData);
			}
			// When ShowRewardDialog returns true, the coroutine checks IsRewardWait once per frame
			// until it turns false.
			if (ShowRewardDialog(battleResultControl, false, false, false))
			{
				while (battleResultControl.IsRewardWait)
				{
					yield return null;
				}
			}
			if (isWin)
			{
				TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 12f / 60f, 0f);
				// Only the win title scales out to 3x while fading; the lose title just fades.
				iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3f, "time", 12f / 60f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			}
			else
			{
				TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 12f / 60f, 0f);
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			}
		}
		yield return new WaitForSeconds(12f / 60f);
		// Only isWin is checked here, so a draw gets the lose loop music.
		if (isWin)
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP);
		}
		else
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP);
		}
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);
		// Panels slide back to positions stored in DefaultPosDict, which must hold all three keys.
		// Delays of 0, 0.1 and 0.3 s (0, 6/60, 18/60) bring in the header first, then the
		// character, then the class info.
		iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 30f / 60f, "delay", 6f / 60f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 30f / 60f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 30f / 60f, "delay", 18f / 60f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(1f);
		if (isWin)
		{
			PlayWinVoice();
		}
		// Passing string.Empty clears the player and enemy emotion ids before the gauge step.
		GameMgr.GetIns().GetDataMgr().SetPlayerEmotionId(string.Empty);
		GameMgr.GetIns().GetDataMgr().SetEnemyEmotionId(string.Empty);
		// Only a positive exp gain runs this step: 0.5 s lead-in, ten gauge sounds 0.05 s apart
		// (0.5 s), then 0.5 s more, about 1.5 s in all.
		if (battleResultControl.AddClassExp > 0)
		{
			battleResultControl.SettingAddClassExpTextAnimation();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
				yield return new WaitForSeconds(0.05f);
			}
			yield return new WaitForSeconds(0.5f);
		}
		// The coroutine ends right after starting the gauge. The next-scene selector, the
		// achievement log and FinishResult run later from the callback, in that order.
		battleResultControl.SetBattlePassGauge(delegate
		{
			nextSceneSelector.Show();
			battleResultControl.PrepareAchievementLog();
			battleResultControl.FinishResult();
		});
	}
}
