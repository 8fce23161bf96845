/*
 * Plays the result sequence for quest battles, using the same title drop, ring and effect timeline
 * as practice results and adding quest-point gauges. The lottery dialog is awaited right after the
 * title pause for every outcome. A puzzle loss returns to the quest selection page through the
 * battle-pass gauge callback. Otherwise come the reward dialog, a window slide-in that includes
 * the quest point panel, and a gauge step for class exp and for each kind of quest point. At the
 * end two helper coroutines turn callbacks into per-frame polling, so the next-scene selector and
 * FinishResult run only after the gauge and any home dialog finish.
 */
using System.Collections;
using UnityEngine;

public class QuestResultAnimationAgent : ResultAnimationAgent
{
	public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		// The lottery image is awaited up front so it is loaded before the lottery dialog that
		// follows the title sequence.
		if (battleResultControl.ResultReporter.LotteryData.IsEnable)
		{
			yield return LoadLotteryImage(battleResultControl.ResultReporter.LotteryData);
		}
		m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);
		// IsDraw is checked before isWin, here and in every later three-way branch, so a draw
		// never takes the win path.
		if (battleResultControl.IsDraw)
		{
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(true);
			// Scale 10 and alpha 0 are the start values that the step after the 0.1 s pause tweens
			// to 1 over 0.2 s.
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleDraw.alpha = 0f;
			battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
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
		yield return new WaitForSeconds(6f / 60f);
		// This is enabled after the 0.1 s pause, so it switches on with the title drop rather than
		// during setup.
		battleResultControl.SetBackGroundNeedBattlePoint(true);
		if (battleResultControl.IsDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 12f / 60f, 1f);
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 12f / 60f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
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
		// The 0.5 s background fade overlaps the title drop; the following 0.2 s wait equals the
		// title tween time.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 30f / 60f, 0.75f);
		yield return new WaitForSeconds(12f / 60f);
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 30f / 60f, 1f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 30f / 60f, 1f);
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		if (battleResultControl.IsDraw)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
			// Snapping to scale 1 gives the 2 s linear growth to 1.1 a fixed starting point.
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
			// This is not awaited, so the special result window runs alongside the 2 s wait.
			StartCoroutine(battleResultControl.ShowSpecialResultInfo());
		}
		yield return new WaitForSeconds(2f);
		// The lottery dialog is awaited for every outcome, draw included, and before the
		// puzzle-loss exit, so it appears even when the reward step is skipped.
		if (battleResultControl.ResultReporter.LotteryData.IsEnable)
		{
			yield return CreateLotteryDialog(battleResultControl.ResultReporter.LotteryData);
		}
		// A puzzle loss skips everything below. The gauge callback finishes the result and returns
		// to the quest selection page.
		if (BattleManagerBase.GetIns().IsPuzzleMgr && !isWin)
		{
			battleResultControl.SetBattlePassGauge(delegate
			{
				battleResultControl.FinishResult();
				GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.QuestSelectionPage);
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
			// The reward dialog is only for a win or a loss; when one opens, IsRewardWait is
			// polled once per frame until it clears.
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
				// Only the win title scales out to 3x while it fades.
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
		// A draw falls into the lose loop music because only isWin is tested.
		if (isWin)
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP);
		}
		else
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP);
		}
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);
		iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 30f / 60f, "delay", 6f / 60f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 30f / 60f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 30f / 60f, "delay", 18f / 60f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		// The quest point panel shares the 0.3 s delay of the class info, so DefaultPosDict needs
		// a QuestPointInfo entry besides the other three keys.
		iTween.MoveTo(battleResultControl.QuestBattleResultObject._questPointInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["QuestPointInfo"], "time", 30f / 60f, "delay", 18f / 60f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(1f);
		// A boss rush loss starts its finish animation without waiting, so it runs alongside the
		// gauge steps below.
		if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.BossRushQuest && !isWin)
		{
			StartCoroutine(battleResultControl.QuestBattleResultObject.SettingBossRushFinishResultAnimation(isWin));
		}
		if (isWin)
		{
			PlayWinVoice();
		}
		// Each gauge step has the same shape: start the text animation, wait 0.5 s, play ten gauge
		// sounds through PlayUpdateGaugeSe (0.05 s each, 0.5 s total), then wait 0.5 s. A step is
		// skipped when its amount is not positive or its list is empty.
		if (battleResultControl.AddClassExp > 0)
		{
			battleResultControl.SettingAddClassExpTextAnimation();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				yield return PlayUpdateGaugeSe();
			}
			yield return new WaitForSeconds(0.5f);
		}
		// This test is != 0 rather than > 0, so a negative point change also animates.
		if (Wizard.Data.QuestFinish.data.AddPoint != 0)
		{
			battleResultControl.QuestBattleResultObject.SettingAddQuestPointTextAnimation();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				yield return PlayUpdateGaugeSe();
			}
			yield return new WaitForSeconds(0.5f);
		}
		if (Wizard.Data.QuestFinish.data.WinBonusPoint > 0)
		{
			battleResultControl.QuestBattleResultObject.AddWinBonusQuestPoint();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				yield return PlayUpdateGaugeSe();
			}
			yield return new WaitForSeconds(0.5f);
		}
		if (Wizard.Data.QuestFinish.data.GetTotalBonusPoint() > 0)
		{
			battleResultControl.QuestBattleResultObject.SettingAddBounusQuestPointTextAnimation();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				yield return PlayUpdateGaugeSe();
			}
			yield return new WaitForSeconds(0.5f);
		}
		// The two mission steps depend on list counts, not point amounts.
		if (Wizard.Data.QuestFinish.data.CommonMissionClearInfoList.Count > 0)
		{
			battleResultControl.QuestBattleResultObject.SettingAddCommonMissionQuestPointTextAnimation();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				yield return PlayUpdateGaugeSe();
			}
			yield return new WaitForSeconds(0.5f);
		}
		if (Wizard.Data.QuestFinish.data.CharacterMissionClearInfoList.Count > 0)
		{
			battleResultControl.QuestBattleResultObject.SettingAddCharacterMissionQuestPointTextAnimation();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				yield return PlayUpdateGaugeSe();
			}
			yield return new WaitForSeconds(0.5f);
		}
		// The battle-pass gauge and then any home dialog are fully awaited before the selector,
		// the achievement log and FinishResult run; the emotion ids are cleared last.
		yield return PlayBattlePassGaugeCoroutine(battleResultControl);
		yield return OpenHomeDialogCoroutine(Wizard.Data.QuestFinish.data.HomeDialogData);
		nextSceneSelector.Show();
		battleResultControl.PrepareAchievementLog();
		battleResultControl.FinishResult();
		GameMgr.GetIns().GetDataMgr().SetPlayerEmotionId(string.Empty);
		GameMgr.GetIns().GetDataMgr().SetEnemyEmotionId(string.Empty);
	}

	/// <summary>
	/// Plays one gauge-up sound and holds 0.05 s; yielding it ten times spreads the sounds over 0.5
	/// s.
	/// </summary>
	private IEnumerator PlayUpdateGaugeSe()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
		yield return new WaitForSeconds(0.05f);
	}

	/// <summary>
	/// Turns the SetBattlePassGauge callback into a wait: the delegate sets the captured flag and
	/// the loop checks it once per frame. If the callback never fires, this coroutine never ends.
	/// </summary>
	private IEnumerator PlayBattlePassGaugeCoroutine(BattleResultUIController controller)
	{
		bool isFinished = false;
		controller.SetBattlePassGauge(delegate
		{
			isFinished = true;
		});
		while (!isFinished)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Returns at once for null or disabled data. Otherwise it builds the dialog from the UIManager
	/// prefab and polls each frame until the close callback sets isClosed.
	/// </summary>
	private IEnumerator OpenHomeDialogCoroutine(Wizard.MyPageHomeDialogData dialogData)
	{
		if (dialogData == null || !dialogData.IsEnable)
		{
			yield break;
		}
		bool isClosed = false;
		Wizard.MyPageHomeDialog.Create(UIManager.GetInstance().HomeDialogPrefab, dialogData, delegate
		{
			isClosed = true;
		});
		while (!isClosed)
		{
			yield return null;
		}
	}
}
