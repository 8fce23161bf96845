/*
 * Plays the free-match result screen as one coroutine. It first picks a draw, win or lose title,
 * then brings it in with sound, a background tint, arcane rings and a title effect. For wins and
 * losses it shows any reward dialogs and waits for them; draws skip this step. It then starts the
 * looping BGM and slides the result panels in, and may animate class experience. It waits on
 * callbacks for the battle pass gauge and for an optional red ether campaign before showing the
 * next-scene selector. The draw check comes before isWin, so a draw shows the draw title whatever
 * isWin holds.
 */
using Cute;
using System.Collections;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Lottery;

public class FreeMatchResultAnimationAgent : ResultAnimationAgent
{
    /// <summary>
    /// UI演出
    /// </summary>
    /// <param name="battleResultControl"></param>
    /// <param name="nextSceneSelector"></param>
    /// <param name="isWin"></param>
    /// <returns></returns>
    public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        // ベヨネッタ台詞カットイン用カメラをOFFにする
        m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

        // 勝利・敗北・引き分けタイトル表示
        if (battleResultControl.IsDraw)
        {
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(true);
            // Each title starts at ten times its size and fully transparent. The 0.2s tweens after
            // the first wait shrink it to normal size while fading it in.
            battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10.0f;
            battleResultControl.TitleDraw.alpha = 0.0f;
            // The background starts with alpha 0, and only its tint differs by outcome. The tween
            // after the title reveal raises its alpha to 0.75.
            battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
            // A draw reuses the lose sprite for the result header, so draw and lose share it.
            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        }
        else if (isWin)
        {
            battleResultControl.TitleWin.gameObject.SetActive(true);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleWin.transform.localScale = Vector3.one * 10.0f;
            battleResultControl.TitleWin.alpha = 0.0f;
            battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
            battleResultControl.ResultTitle.spriteName = "result_top_win";
        }
        else
        {
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(true);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleLose.transform.localScale = Vector3.one * 10.0f;
            battleResultControl.TitleLose.alpha = 0.0f;
            battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        }

        // The main panel is made fully visible at once; only its children are animated.
        battleResultControl.MainPanel.alpha = 1.0f;

        // This short pause lets the hidden, enlarged title state take effect before the reveal
        // tweens start.
        yield return new WaitForSeconds(0.1f);

        if (battleResultControl.IsDraw)
        {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1.0f);
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            // A draw plays the same two sounds as a loss.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        }
        else if (isWin)
        {
            TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1.0f);
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
        }
        else
        {
            TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1.0f);
            iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE); 
        }

        // This fades the background tint up to 75% opacity over half a second, in parallel with
        // the title tween.
        TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

        yield return new WaitForSeconds(0.2f);

        // The inner and outer arcane rings fade in over 0.5s and grow to unit scale over 2s. Their
        // starting scale is set outside this method.
        TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1.0f);
        TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1.0f);
        iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        if (battleResultControl.IsDraw)
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
            // The scale is snapped to exactly one before a slow linear swell to 1.1 over 2s. This
            // matches the 2s wait below, so the swell ends as the title leaves.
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

        //リザルトでボタンがタッチできるように.
        HideEmotionMessage();

        if (battleResultControl.ResultMsgWindowFlag)
        {
            // The special result info runs as its own coroutine on this agent and is not awaited.
            // It overlaps with the 2s wait and everything after it.
            StartCoroutine(battleResultControl.ShowSpecialResultInfo());
        }

        yield return new WaitForSeconds(2.0f);

        // A draw skips the reward dialog and only fades its title and plays the draw back effect.
        if (battleResultControl.IsDraw)
        {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0.0f);
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
        }
        else
        {
            // ShowRewardDialog returns true only when a dialog was opened and IsRewardWait was
            // set. The loop then holds the sequence frame by frame until the controller clears
            // that flag.
            if (ShowRewardDialog(battleResultControl))
            {
                while (battleResultControl.IsRewardWait)
                {
                    yield return null;
                }
            }

            if (isWin)
            {
                TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0.0f);
                // A winning title swells to three times its size as it fades out; a losing title
                // only fades.
                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3.0f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
            }
            else
            {
                TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0.0f);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
            }
        }

        yield return new WaitForSeconds(0.2f);

        // This branch uses isWin alone, so a draw with isWin false gets the lose loop.
        if (isWin)
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP);
        }
        else
        {
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP);
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);

        // The three panels ease back to their stored default positions with delays of 0s, 0.1s and
        // 0.3s. The header moves first, then the character, then the class info.
        iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        // This one-second pause lets the panel moves, which take up to 0.8s, finish before the
        // voice and experience steps.
        yield return new WaitForSeconds(1f);

        // ボイス
        if (isWin)
        {
            PlayWinVoice();
        }

        // The experience animation runs only for a positive gain. Zero or negative skips it and
        // its 1.5s of waits.
        if (battleResultControl.AddClassExp > 0)
        {
            battleResultControl.SettingAddClassExpTextAnimation();

            yield return new WaitForSeconds(0.5f);

            // Ten gauge-up sounds spaced 0.05s apart give about half a second of ticking while the
            // gauge text animates.
            for (int i = 0; i < 10; ++i)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(0.5f);
        }

        // The callback sets a flag captured by the closure, and the loop polls it each frame. If
        // the gauge never calls back, the sequence stops here.
        bool battlePathUIFinish = false;
        battleResultControl.SetBattlePassGauge(() =>
        {
            battlePathUIFinish = true;
        });

        while (!battlePathUIFinish)
        {
            yield return null;
        }

        if (Wizard.Data.RedEtherCampaignResultData != null)
        {
            var isFinishRedEther = false;
            // The campaign panel signals completion through its callback. Its rewards are shown
            // only after that, through the list overload, which returns at once for a null or
            // empty list.
            Wizard.RedEtherCampaignPanel.Create(battleResultControl.gameObject, Wizard.Data.RedEtherCampaignResultData, battleResultControl, () => isFinishRedEther = true);

            while (!isFinishRedEther)
            {
                yield return null;
            }

            yield return ShowRewardDialog(Wizard.Data.RedEtherCampaignResultData.RewardList);
        }

        battleResultControl.GreySpriteBGVisible = false;

        // The next-scene selector appears only after every reward, gauge and campaign step above
        // has finished.
        nextSceneSelector.Show();

        battleResultControl.PrepareAchievementLog();

        // FinishResult is called last, after the achievement log has been prepared.
        battleResultControl.FinishResult();
    }
}
