/*
 * Plays the battle result animation for tutorial battles and then routes the player on according
 * to tutorial progress. TutorialResultAnimationHandler owns a hidden GameObject carrying a
 * TutorialResultAnimationAgent, hands it the battle camera and exposes it as the base agent type;
 * Destroy removes the GameObject. The agent's RunUI coroutine stages the win, lose or draw title,
 * then fades, scales and sounds it in timed steps. Finally it either schedules returnTutorial,
 * ends a tutorial replay through BattleEndTutorialReplay, or does neither, before clearing emotion
 * ids and calling FinishResult.
 */
using System.Collections;
using UnityEngine;

public class TutorialResultAnimationHandler : IResultAnimationHandler
{
    #region member

    private readonly GameObject m_resultAnimationAgentObj;

    private readonly TutorialResultAnimationAgent m_resultAnimationAgentIns;

    #endregion

    #region property

    /// <summary>
    /// Exposes the tutorial agent through its base type so callers can drive it like any other
    /// result agent.
    /// </summary>
    public ResultAnimationAgent m_resultAnimationAgent
    {
        get { return m_resultAnimationAgentIns; }
    }

    #endregion

    #region constructor & destructor

    public TutorialResultAnimationHandler(BattleCamera battleCamera)
    {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<TutorialResultAnimationAgent>();
        // GetComponent here returns the agent just added, so the camera reaches the same instance
        // that RunUI later runs on; RunUI dereferences m_BattleCamera at its first step.
        m_resultAnimationAgentIns.GetComponent<TutorialResultAnimationAgent>()
            .SetBattleCamera(battleCamera);
    }

    public void Destroy()
    {
        Object.Destroy(m_resultAnimationAgentObj);
    }

    #endregion
}

public class TutorialResultAnimationAgent : ResultAnimationAgent
{
    public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

        // IsDraw is tested before isWin, so a draw shows the draw title even when isWin is true; a
        // draw also reuses the lose top sprite and, further down, the lose sounds.
        if (battleResultControl.IsDraw)
        {
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(true);
            // Each title starts at ten times its size and fully transparent, and the background
            // colour starts at zero alpha, so the next steps can shrink and fade them in.
            battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10.0f;
            battleResultControl.TitleDraw.alpha = 0.0f;
            battleResultControl.Bg.color = new Color32(0x00, 0x30, 0x10, 0x00);
            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        }
        else if (isWin)
        {
            battleResultControl.TitleWin.transform.localScale = Vector3.one * 10.0f;
            battleResultControl.TitleWin.gameObject.SetActive(true);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleWin.alpha = 0.0f;
            battleResultControl.Bg.color = new Color32(0x20, 0x18, 0x00, 0x00);
            battleResultControl.ResultTitle.spriteName = "result_top_win";
        }
        else
        {
            battleResultControl.TitleLose.transform.localScale = Vector3.one * 10.0f;
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(true);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleLose.alpha = 0.0f;
            battleResultControl.Bg.color = new Color32(0x00, 0x18, 0x30, 0x00);
            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        }
        battleResultControl.MainPanel.alpha = 1.0f;

        yield return new WaitForSeconds(0.1f);

        if (battleResultControl.IsDraw)
        {
            // Over 0.2 seconds the chosen title fades to full alpha while shrinking from 10 to 1,
            // with ease-in so most of the shrink happens near the end.
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1.0f);
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f,
                "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        }
        else if (isWin)
        {
            TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1.0f);
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f,
                "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
        }
        else
        {
            TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1.0f);
            iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f,
                "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        }
        // The background fades to 0.75 alpha over 0.5 seconds, running on past the 0.2 second wait
        // below.
        TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1.0f);
        TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1.0f);
        // Both rings reach scale 1 over 2 seconds with ease-out, so most of the growth happens
        // early in that time.
        iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2.0f,
            "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2.0f,
            "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        if (battleResultControl.IsDraw)
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3,
                Vector3.zero);
            // The title is set to scale 1 here, then grows linearly to 1.1 over 2 seconds,
            // matching the wait below.
            battleResultControl.TitleDraw.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time",
                2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        else if (isWin)
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1,
                Vector3.zero);
            battleResultControl.TitleWin.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time",
                2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        else
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2,
                Vector3.zero);
            battleResultControl.TitleLose.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time",
                2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
        }

        // This wait lets the 2 second ring and title tweens run to completion before routing.
        yield return new WaitForSeconds(2.0f);

        // Tutorial battles take priority over replays; if neither applies, nothing is routed and
        // only the cleanup below runs.
        if (BattleManagerBase.IsTutorial)
        {
            // Invoke looks the method up by name, so renaming returnTutorial breaks this call; it
            // fires 2 seconds later without blocking, so the emotion reset and FinishResult below
            // run first.
            Invoke("returnTutorial", 2.0f);
        }
        else if (Wizard.Data.SelectedStoryInfo.IsTutorialReplay)
        {
            BattleEndTutorialReplay(isWin);
        }

        // Both emotion ids are reset to empty strings on every path.
        GameMgr.GetIns().GetDataMgr().SetPlayerEmotionId(string.Empty);
        GameMgr.GetIns().GetDataMgr().SetEnemyEmotionId(string.Empty);

        battleResultControl.FinishResult();
    }

    /// <summary>
    /// Only these tutorial steps end the battle and go to area select; after the last chapter's
    /// battle (its update answered) the tutorial finishes into its scenario; COMPLETE_TUTORIAL and
    /// every other step leave the scene as it is.
    /// </summary>
    private void returnTutorial()
    {
        switch (Wizard.Data.Load.data._userTutorial.tutorial_step)
        {
            case (int)TutorialMgr.TutorialMyPageStep.EFFECT_BLOCK:
            case (int)TutorialMgr.TutorialMyPageStep.BATTLE_PRACTICE:
            case (int)TutorialMgr.TutorialMyPageStep.BATTLE_QUEST:
                GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.AreaSelect);
                break;
            case (int)TutorialMgr.TutorialMyPageStep.RECEIVE_GIFT:
                // No network request is made here; the finish handler is called directly with a
                // success code.
                OnRequestTutorialFinish(Cute.NetworkTask.ResultCode.Success);
                break;
            case (int)TutorialMgr.TutorialMyPageStep.COMPLETE_TUTORIAL:
                break;
        }
    }

    /// <summary>
    /// Steps not listed leave the battle scene untouched; the first two listed steps always go to
    /// area select, while the other two go to Scenario2 only on a win and to area select on a loss.
    /// </summary>
    private void BattleEndTutorialReplay(bool isWin)
    {
        switch (Wizard.Data.Load.data._userTutorial.tutorial_replay_step)
        {
            case (int)TutorialReplayMgr.TUTORIAL_FAILED_ENEMY_TAP:
            case (int)TutorialReplayMgr.TUTORIAL_EFFECT:
                GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.AreaSelect);
                break;
            case (int)TutorialReplayMgr.TUTORIAL_IMMUNE_INVINCIBLE_SINGLE:
            case (int)TutorialReplayMgr.TUTORIAL_BATTLE_01:
                if (isWin)
                {
                    // On a win the loading overlay is created and the fade closes before BattleEnd
                    // runs, and the scenario view is changed only from inside BattleEnd's
                    // completion callback.
                    UIManager.GetInstance().createInSceneLoading(false, false, true);

                    UIManager.GetInstance().CreatFadeClose(() =>
                    {
                        UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(() =>
                        {
                            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario2);
                        }));
                    });
                }
                else
                {
                    GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.AreaSelect);
                }
                break;
        }
    }

    private void OnRequestTutorialFinish(Cute.NetworkTask.ResultCode successcode)
    {
        // The first scene is built before the fade starts, and the area select view is destroyed
        // just before switching to Scenario2, so it is not left under the scenario.
        Wizard.ToolboxGame.SetUp.BuildFirstScene();

        UIManager.GetInstance().createInSceneLoading(false, false, true);

        UIManager.GetInstance().CreatFadeClose(() =>
        {
            UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(() =>
            {
                UIManager.GetInstance().DestroyView(UIManager.ViewScene.AreaSelect);
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario2);
            }));
        });
    }
}
