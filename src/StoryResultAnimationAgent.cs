/*
 * Plays the result sequence after a story battle. RunUI handles the title stage. On a win with a
 * special skip result it hides every title, clears the emotion IDs, calls SetClassLvAndExp and
 * ends the battle straight to Scenario2. Otherwise it animates the win, lose or draw title and
 * starts ShowResult as a separate coroutine. ShowResult slides the result panels in and plays the
 * win voice and the class-exp gauge. It then lets the battle-pass gauge callback start
 * FinishResult, which runs the next-scene or reward check, lottery and reward dialogs before
 * closing the result screen.
 */
using System.Collections;
using UnityEngine;

using Wizard;
using Wizard.Story;

public class StoryResultAnimationAgent : ResultAnimationAgent
{

    /// <summary>
    /// UI再生
    /// </summary>
    /// <param name="battleResultControl"></param>
    /// <returns></returns>
    public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        // FinishResult checks the same IsEnable flag later to decide whether to show the dialog
        // for this image.
        if (battleResultControl.ResultReporter.LotteryData.IsEnable)
        {
            //抽選用画像の取得は他の処理に影響が出ないように初期で取得しておく
            yield return LoadLotteryImage(battleResultControl.ResultReporter.LotteryData);
        }

        // The skip type is copied into a local enum, so resetting the stored flag below leaves
        // this copy unchanged and both later checks still see the value from the start.
        DataMgr.SpecialBattleResultType skipStorySpecialBatlleResult = GameMgr.GetIns().GetDataMgr().SkipStorySpecialBattleResult;

        //初期化
        if (skipStorySpecialBatlleResult != DataMgr.SpecialBattleResultType.NONE && !isWin)
        {
            // On a non-win with a skip type set, only the stored flag is cleared; the normal title
            // animation still plays because the later checks also require isWin.
            GameMgr.GetIns().GetDataMgr().ResetStorySpecialBattleResultSkipFlag();
        }

        // 操作していてもおかしくないのでゴーストをアクティブにしておく
        m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

        // ストーリーのスキルスルー勝利時
        if (skipStorySpecialBatlleResult != DataMgr.SpecialBattleResultType.NONE && isWin)
        {
            // On the skip-win path no title is shown and no tween runs; control goes straight to
            // SetClassLvAndExp and BattleEnd further down.
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(false);

            // 要素に入っている情報を勝利のみになるようにリセットしておく
            GameMgr.GetIns().GetDataMgr().SetPlayerEmotionId(string.Empty);
            GameMgr.GetIns().GetDataMgr().SetEnemyEmotionId(string.Empty);
        }
        else
        {
            // Same title staging as the room result: scale 10 and alpha 0 with a zero-alpha
            // background tint. After 0.1 s come a 0.2 s shrink to scale 1 with fade-in and sounds,
            // a background fade to 0.75 and the arcane rings. A slow 2 s growth to 1.1 finishes
            // it.
            if (battleResultControl.IsDraw)
            {
                battleResultControl.TitleWin.gameObject.SetActive(false);
                battleResultControl.TitleLose.gameObject.SetActive(false);
                battleResultControl.TitleDraw.gameObject.SetActive(true);

                battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10;
                battleResultControl.TitleDraw.alpha = 0;

                battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
                battleResultControl.ResultTitle.spriteName = "result_top_lose";
            }
            else if (isWin)
            {
                battleResultControl.TitleWin.transform.localScale = Vector3.one * 10;
                battleResultControl.TitleWin.gameObject.SetActive(true);
                battleResultControl.TitleLose.gameObject.SetActive(false);
                battleResultControl.TitleDraw.gameObject.SetActive(false);

                battleResultControl.TitleWin.alpha = 0;

                battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
                battleResultControl.ResultTitle.spriteName = "result_top_win";
            }
            else
            {
                battleResultControl.TitleLose.transform.localScale = Vector3.one * 10;
                battleResultControl.TitleWin.gameObject.SetActive(false);
                battleResultControl.TitleLose.gameObject.SetActive(true);
                battleResultControl.TitleDraw.gameObject.SetActive(false);

                battleResultControl.TitleLose.alpha = 0;

                battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
                battleResultControl.ResultTitle.spriteName = "result_top_lose";
            }

            battleResultControl.MainPanel.alpha = 1;

            yield return new WaitForSeconds(0.1f);

            if (battleResultControl.IsDraw)
            {
                TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1);
                iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));

                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
            }
            else if (isWin)
            {
                TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1);
                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));

                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
            }
            else
            {
                TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1);
                iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));

                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
            }

            TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

            yield return new WaitForSeconds(0.2f);

            TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1);
            TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1);
            iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

            if (battleResultControl.IsDraw)
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);

                battleResultControl.TitleDraw.transform.localScale = Vector3.one;

                iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
            }
            else if (isWin)
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);

                battleResultControl.TitleWin.transform.localScale = Vector3.one;

                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
            }
            else
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);

                battleResultControl.TitleLose.transform.localScale = Vector3.one;

                iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }

        // ストーリーのスキルスルー勝利時
        if (skipStorySpecialBatlleResult != DataMgr.SpecialBattleResultType.NONE && isWin)
        {
            // Class level and experience are set without the gauge animation, and the battle ends
            // directly to Scenario2 with no reward, lottery or next-scene step.
            battleResultControl.SetClassLvAndExp();

            GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Scenario2);
        }
        else
        {
            // ShowResult is started rather than awaited, so RunUI returns here while the rest of
            // the sequence keeps running on this agent.
            StartCoroutine(ShowResult(battleResultControl, nextSceneSelector, isWin));
        }
    }

    private IEnumerator ShowResult(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        // 吹き出しを閉じる
        HideEmotionMessage();

        // クリア・ゲームオーバー時のメッセージウィンドウ表示
        if (battleResultControl.ResultMsgWindowFlag)
        {
            // The special-result coroutine is started without being awaited; the fixed 2 s pause
            // below runs alongside it.
            StartCoroutine(battleResultControl.ShowSpecialResultInfo());
        }

        yield return new WaitForSeconds(2.0f);

        // The shown title fades out over 0.2 s; only the win title also grows to scale 3 as it
        // fades. The back effect for the outcome is attached at the bottom anchor.
        if (battleResultControl.IsDraw)
        {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0);

            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
        }
        else if (isWin)
        {
            TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0);
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));

            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
        }
        else
        {
            TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0);

            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
        }

        yield return new WaitForSeconds(0.2f);

        // Only isWin picks the loop; IsDraw is not checked here.
        if (isWin)
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
        }
        else
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);

        // Each panel slides back over 0.5 s to the local position stored under its name in
        // DefaultPosDict, staggered: title at 0 s, character at 0.1 s, class info at 0.3 s.
        iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        yield return new WaitForSeconds(1.0f);

        if (isWin)
        {
            // The win voice is looked up from the player's emotion data before the emotion IDs are
            // cleared below, and the skin-evolved state of the battle player selects the voice.
            string attackVoice = GameMgr.GetIns().GetDataMgr().GetPlayerEmotionData()[ClassCharaPrm.EmotionType.WIN].GetVoiceId(BattleManagerBase.GetIns().BattlePlayer.IsSkinEvolved);
            GameMgr.GetIns().GetSoundMgr().PlayVoiceByKey(attackVoice, false);
        }

        //ストーリー対戦終わったので情報リセットしておく
        GameMgr.GetIns().GetDataMgr().SetPlayerEmotionId(string.Empty);
        GameMgr.GetIns().GetDataMgr().SetEnemyEmotionId(string.Empty);

        //体験版は経験値取得がないため、勝利の場合のみ有効
        if (battleResultControl.AddClassExp > 0)
        {
            // After the text animation starts, the gauge sound plays 10 times 0.05 s apart, so
            // this stage lasts 0.5 + 0.5 + 0.5 = 1.5 s in total.
            battleResultControl.SettingAddClassExpTextAnimation();

            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < 10; ++i)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(0.5f);
        }

        // FinishResult runs as its own coroutine once the battle-pass gauge calls back; ShowResult
        // itself ends here without waiting for it.
        battleResultControl.SetBattlePassGauge(() =>
        {
            StartCoroutine(FinishResult(battleResultControl, nextSceneSelector, isWin));
        });
    }

    /// <summary>
    /// Outside a class tutorial, or on any non-win, the next-scene selector is shown. A won class
    /// tutorial shows no selector and runs RewardCheck only when the chapter status is Cleared. The
    /// achievement log, lottery dialog and reward wait follow in that order before the result
    /// screen is closed.
    /// </summary>
    public IEnumerator FinishResult(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        var storyInfo = Wizard.Data.SelectedStoryInfo;
        if (!storyInfo.IsClassTutorial || !isWin)
        {
            nextSceneSelector.Show();
        }
        else if (storyInfo.ClearStatus == StoryChapterData.ChapterClearStatus.Cleared)
        {
            battleResultControl.RewardCheck();
        }

        battleResultControl.PrepareAchievementLog();

        if (battleResultControl.ResultReporter.LotteryData.IsEnable)
        {
            //抽選ダイアログ生成
            yield return CreateLotteryDialog(battleResultControl.ResultReporter.LotteryData);
        }

        // Only this call passes true as the second argument; the loop then waits one frame at a
        // time until IsRewardWait is false.
        if (ShowRewardDialog(battleResultControl, true))
        {
            while (battleResultControl.IsRewardWait)
            {
                yield return null;
            }
        }

        battleResultControl.FinishResult();
    }
}
