/*
 * Runs the result-screen sequence for special quest battles as one coroutine. It sets up the win,
 * lose or draw title, animates it in, and plays the reward, class experience and quest point
 * gauges. It then hands control to the next-scene selector. Timing comes from chained
 * WaitForSeconds yields. Several steps block until a callback sets a local flag (battle pass
 * gauge, home dialog) or a controller property changes (reward wait, boss rush total result). A
 * lost puzzle battle leaves early and goes straight to quest selection. IsBossRushTotalResult is
 * asked twice: once to start the boss rush finish animation and once to wait for it to end.
 */
using System.Collections;
using System.Collections.Generic;
// using Master; (no such namespace; nothing here used it)
using UnityEngine;
using Wizard;

public class QuestSpecialResultAnimationAgent : ResultAnimationAgent
{
    /// <summary>
    /// True only in a boss rush quest, on any loss, or on a win whose count reaches the maximum.
    /// The +1 counts the current win against the stored count. Example: CurrentWinCount 2 and
    /// MaxBattleCount 3 with a win gives 3 &gt;= 3, so true; with CurrentWinCount 1 it gives 2
    /// &gt;= 3, so false.
    /// </summary>
    private bool IsBossRushTotalResult(bool isWin)
    {
        if (GameMgr.GetIns().GetDataMgr().m_BattleType != DataMgr.BattleType.BossRushQuest)
        {
            return false;
        }

        var bossRushBattleData = GameMgr.GetIns().GetDataMgr().BossRushBattleData;

        var battleCountResult = isWin && (bossRushBattleData.CurrentWinCount + 1) >= bossRushBattleData.MaxBattleCount;
        return !isWin || battleCountResult;
    }

    public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        // The lottery image is loaded before any title is shown; the dialog built from the same
        // data is only created after the title animation.
        if (battleResultControl.ResultReporter.LotteryData.IsEnable)
        {
            yield return LoadLotteryImage(battleResultControl.ResultReporter.LotteryData);
        }

        m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

        // Each branch shows one title at ten times scale with alpha 0, so the tweens below can
        // shrink it to unit scale while fading it in. The background colour also starts at alpha 0
        // and is faded later.
        if (battleResultControl.IsDraw)
        {
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(true);
            battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
            battleResultControl.TitleDraw.alpha = 0;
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
            battleResultControl.TitleWin.alpha = 0;
            battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
            battleResultControl.ResultTitle.spriteName = "result_top_win";
        }
        else
        {
            battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(true);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleLose.alpha = 0;
            battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        }

        // The main panel becomes visible here, and the 0.1 s pause lets the hidden, enlarged title
        // settle before its tween starts.
        battleResultControl.MainPanel.alpha = 1;

        yield return new WaitForSeconds(0.1f);

        battleResultControl.SetBackGroundNeedBattlePoint(true);
        // Over 0.2 s the chosen title fades to full alpha and eases from scale 10 to 1. A draw
        // plays the lose sounds.
        if (battleResultControl.IsDraw)
        {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE, false);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE, false);
        }
        else if (isWin)
        {
            TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1f);
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN, false);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN, false);
        }
        else
        {
            TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1f);
            iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE, false);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE, false);
        }
        // The background fades to 0.75 over 0.5 s, running alongside the title tween.
        TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

        yield return new WaitForSeconds(0.2f);

        // Both arcane rings fade in and settle to unit scale over 2 s, matching the 2 s wait
        // below.
        TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1f);
        TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1f);
        iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        // The title is snapped to unit scale, so it doesn't depend on the earlier tween having
        // finished, and then grows linearly to 1.1 over the same 2 s.
        if (battleResultControl.IsDraw)
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);

            battleResultControl.TitleDraw.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        else if (isWin)
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);

            battleResultControl.TitleWin.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        else
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);

            battleResultControl.TitleLose.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
        }

        HideEmotionMessage();

        //シナリオ出力
        if (battleResultControl.ResultMsgWindowFlag)
        {
            // Started as its own coroutine so the 2 s wait below runs at the same time instead of
            // waiting for it.
            StartCoroutine(battleResultControl.ShowSpecialResultInfo());
        }

        yield return new WaitForSeconds(2.0f);

        if (battleResultControl.ResultReporter.LotteryData.IsEnable)
        {
            yield return CreateLotteryDialog(battleResultControl.ResultReporter.LotteryData);
        }

        // On a lost puzzle battle the gauge callback finishes the result and ends the battle into
        // quest selection. The yield break skips everything below, including the result BGM and
        // the next-scene selector.
        if (BattleManagerBase.GetIns().IsPuzzleMgr && isWin == false)
        {
            battleResultControl.SetBattlePassGauge(() =>
            {
                battleResultControl.FinishResult();
                // パズル敗北時は直接クエスト
                GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.QuestSelectionPage);
            });
            yield break;
        }

        // A draw skips the reward dialog and only fades its title out.
        if (battleResultControl.IsDraw)
        {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0);
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
        }
        else
        {
            // The loop waits frame by frame on IsRewardWait only when ShowRewardDialog reports
            // that a dialog was shown.
            var showRewardDialog = ShowRewardDialog(battleResultControl, false, false, false);
            if (showRewardDialog)
            {
                while (battleResultControl.IsRewardWait)
                {
                    yield return null;
                }
            }

            if (isWin)
            {
                TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0f);
                // The win title zooms to three times its size while fading; the lose title only
                // fades.
                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3.0f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
            }
            else
            {
                TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0f);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
            }
        }

        yield return new WaitForSeconds(0.2f);

        // 勝敗リザルト用BGM
        if (isWin)
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
        }
        else
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER, false);
        // Panels slide back to their stored positions with staggered delays of 0, 0.1 and 0.3 s.
        // Each key must exist in DefaultPosDict or the lookup throws KeyNotFoundException.
        iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.QuestBattleResultObject._questPointInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["QuestPointInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        yield return new WaitForSeconds(1.0f);

        if (isWin)
        {
            PlayWinVoice();
        }

        // Each gauge step runs only when its value is present: start the text animation, wait 0.5
        // s, play ten gauge ticks of 0.05 s each, then wait 0.5 s, about 1.5 s per step.
        if (battleResultControl.AddClassExp > 0)
        {
            battleResultControl.SettingAddClassExpTextAnimation();
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < 10; ++i)
            {
                yield return PlayUpdateGaugeSe();
            }

            yield return new WaitForSeconds(0.5f);
        }

        // AddPoint is tested with != 0, so a negative value also runs this step, unlike the > 0
        // tests that follow.
        if (Wizard.Data.QuestFinish.data.AddPoint != 0)
        {
            battleResultControl.QuestBattleResultObject.SettingAddQuestPointTextAnimation();
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < 10; ++i)
            {
                yield return PlayUpdateGaugeSe();
            }

            yield return new WaitForSeconds(0.5f);
        }

        if (Wizard.Data.QuestFinish.data.WinBonusPoint > 0)
        {
            battleResultControl.QuestBattleResultObject.AddWinBonusQuestPoint();
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < 10; ++i)
            {
                yield return PlayUpdateGaugeSe();
            }

            yield return new WaitForSeconds(0.5f);
        }

        if (Wizard.Data.QuestFinish.data.GetTotalBonusPoint() > 0)
        {
            battleResultControl.QuestBattleResultObject.SettingAddBounusQuestPointTextAnimation();
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < 10; ++i)
            {
                yield return PlayUpdateGaugeSe();
            }

            yield return new WaitForSeconds(0.5f);
        }

        if (Wizard.Data.QuestFinish.data.CommonMissionClearInfoList.Count > 0)
        {
            battleResultControl.QuestBattleResultObject.SettingAddCommonMissionQuestPointTextAnimation();
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < 10; ++i)
            {
                yield return PlayUpdateGaugeSe();
            }

            yield return new WaitForSeconds(0.5f);
        }

        if (Wizard.Data.QuestFinish.data.CharacterMissionClearInfoList.Count > 0)
        {
            battleResultControl.QuestBattleResultObject.SettingAddCharacterMissionQuestPointTextAnimation();
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < 10; ++i)
            {
                yield return PlayUpdateGaugeSe();
            }

            yield return new WaitForSeconds(0.5f);
        }

        // The boss rush finish animation starts without blocking; the wait for it comes after the
        // battle pass gauge and the home dialog.
        if (IsBossRushTotalResult(isWin))
        {
            StartCoroutine(battleResultControl.QuestBattleResultObject.SettingBossRushFinishResultAnimation(isWin));
        }

        // Waits for the quest result object's own animation to finish before the battle pass
        // gauge.
        yield return battleResultControl.QuestBattleResultObject.PlayAnimationCoroutine();

        yield return PlayBattlePassGaugeCoroutine(battleResultControl);

        yield return OpenHomeDialogCoroutine(Wizard.Data.QuestFinish.data.HomeDialogData);

        // Re-evaluated with the same isWin, so this wait matches the animation started above.
        if (IsBossRushTotalResult(isWin))
        {
            // ボスラッシュ終了リザルトの演出終了待ち
            while (!battleResultControl.QuestBattleResultObject.IsBossRushTotalResultFinish)
            {
                yield return null;
            }
        }

        // The closing order shows the selector, prepares the achievement log and finishes the
        // result, then clears both emotion ids to empty strings.
        nextSceneSelector.Show();
        battleResultControl.PrepareAchievementLog();
        battleResultControl.FinishResult();
        GameMgr.GetIns().GetDataMgr().SetPlayerEmotionId(string.Empty);
        GameMgr.GetIns().GetDataMgr().SetEnemyEmotionId(string.Empty);
    }

    /// <summary>
    /// One gauge tick is a sound effect followed by 0.05 s, so the ten-tick loops above take 0.5 s.
    /// </summary>
    private IEnumerator PlayUpdateGaugeSe()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP, false);
        yield return new WaitForSeconds(0.05f);
    }

    /// <summary>
    /// Blocks frame by frame until SetBattlePassGauge invokes its completion callback; the
    /// coroutine stays here until that happens.
    /// </summary>
    private IEnumerator PlayBattlePassGaugeCoroutine(BattleResultUIController controller)
    {
        var isFinished = false;
        controller.SetBattlePassGauge(() => isFinished = true);
        while (!isFinished)
        {
            yield return null;
        }
    }

    /// <summary>
    /// A null or disabled dialog returns at once. Otherwise the dialog is created from the stored
    /// prefab, and the coroutine waits until its close callback sets the flag.
    /// </summary>
    private IEnumerator OpenHomeDialogCoroutine(MyPageHomeDialogData dialogData)
    {
        if (dialogData == null || !dialogData.IsEnable)
        {
            yield break;
        }

        var isClosed = false;
        MyPageHomeDialog.Create(
            UIManager.GetInstance().HomeDialogPrefab,
            dialogData,
            () => isClosed = true
        );

        while (!isClosed) { yield return null; }
    }
}
