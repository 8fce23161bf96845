/*
 * Plays the result screen for a competition battle as one coroutine, stepping through a timed
 * sequence: title entrance, background and arcane ring fade-in, title exit, reward dialog, panel
 * slide-in, class experience gauge, an optional champion banner, and finally the battle pass
 * gauge. Draw, win and lose are chosen separately at each stage, with IsDraw always tested before
 * isWin. Most tweens run in parallel with the WaitForSeconds calls, so the waits set the pacing
 * rather than waiting for any tween to finish. Champion status comes from the static
 * Data.CompetitionBattleFinish.DetailData, the same record that CompetitionResultReporter reads.
 */
using System.Collections;
using System.Collections.Generic;
using BattleMissionModel;
// using BodyPartType = TowerMissionData.BodyPartType; (no such type; nothing here used it)
using UnityEngine;
// using Player; (no such namespace; nothing here used it)
using Tower;
using Wizard.Lottery;

namespace Wizard
{
    /// <summary>
    /// バトル謎解き競争用リザルト画面演出
    /// </summary>
    public class CompetitionResultAnimationAgent : ResultAnimationAgent
    {
        /// <summary>
        /// Panel slide duration. The three delay constants below stagger the slides: ResultTitle
        /// starts at 0s, ClassCharObj at 0.1s and ClassInfo at 0.3s, so the last slide ends at 0.3
        /// + 0.5 = 0.8s, inside the 1s wait that follows them.
        /// </summary>
        private const float OBJECT_APPEAR_MOVE_SEC = 0.5f;
        private const float RESULT_TITLE_DELAY_SEC = 0.0f;
        private const float CLASS_CHAR_DELAY_SEC = 0.1f;
        private const float CLASS_INFO_DELAY_SEC = 0.3f;
        /// <summary>
        /// Not read anywhere in this class; the gauge pacing comes from the literal 0.5s waits
        /// around PlayGaugeUpSe.
        /// </summary>
        private const float GAUGE_WAIT_SEC = 0.5f;
        //---------------------------------------------------------------

        public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin )
        {
            // m_BattleCamera is set on the base class through SetBattleCamera, which
            // CompetitionResultAnimationHandler calls right after creating this component.
            m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);
            //---------------------------------------------------------------
            if (battleResultControl.IsDraw)
            {
                // A draw is tested before isWin, so a draw takes this branch whatever isWin says.
                // Each title starts at 10x scale with alpha 0, so the next stage can shrink it
                // down to 1 while it fades in. Bg starts fully transparent and is faded to 0.75
                // later.
                battleResultControl.TitleWin.gameObject.SetActive(false);
                battleResultControl.TitleLose.gameObject.SetActive(false);
                battleResultControl.TitleDraw.gameObject.SetActive(true);
                battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
                battleResultControl.TitleDraw.alpha = 0.0f;
                battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
                battleResultControl.ResultTitle.spriteName = "result_top_lose";
            }
            else if (isWin)
            {
                battleResultControl.TitleWin.gameObject.SetActive(true);
                battleResultControl.TitleLose.gameObject.SetActive(false);
                battleResultControl.TitleDraw.gameObject.SetActive(false);
                battleResultControl.TitleWin.transform.localScale = Vector3.one * 10f;
                battleResultControl.TitleWin.alpha = 0.0f;
                battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
                battleResultControl.ResultTitle.spriteName = "result_top_win";
            }
            else
            {
                battleResultControl.TitleWin.gameObject.SetActive(false);
                battleResultControl.TitleLose.gameObject.SetActive(true);
                battleResultControl.TitleDraw.gameObject.SetActive(false);
                battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
                battleResultControl.TitleLose.alpha = 0.0f;
                battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
                battleResultControl.ResultTitle.spriteName = "result_top_lose";
            }
            
            // Only MainPanel's alpha is set here; each element inside it keeps its own alpha of 0
            // until it is tweened.
            battleResultControl.MainPanel.alpha = 1.0f;
            //---------------------------------------------------------------
            // 結果表示
            yield return new WaitForSeconds(CLASS_CHAR_DELAY_SEC);
            // After the 0.1s wait, the chosen title fades to alpha 1 and shrinks from 10 to 1,
            // both over 0.2s. A draw plays the same two sounds as a loss.
            if (battleResultControl.IsDraw)
            {
                TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
                iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
            }
            else if (isWin)
            {
                TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1f);
                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
            }
            else
            {
                TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1f);
                iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
            }

            // Bg reaches alpha 0.75 over 0.5s, which outlasts the 0.2s wait below, so the fade
            // overlaps the arcane ring entrance.
            TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);
            yield return new WaitForSeconds(0.2f);

            // The two arcane sprites fade in over 0.5s and settle to scale 1 over 2s with
            // easeOutExpo, so most of the motion happens early. The 2s wait further down covers
            // this whole animation.
            TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1f);
            TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1f);
            iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 2f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo));
            iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 2f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo));

            // Each branch starts its title effect at world origin with no parent. It then sets the
            // title's scale to exactly 1 as the start point for a slow linear growth to 1.1 over
            // 2s.
            if (battleResultControl.IsDraw)
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
                battleResultControl.TitleDraw.transform.localScale = Vector3.one;
                iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash(
                    "scale", Vector3.one * 1.1f,
                    "time", 2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.linear));
            }
            else if (isWin)
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);
                battleResultControl.TitleWin.transform.localScale = Vector3.one;
                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash(
                    "scale", Vector3.one * 1.1f,
                    "time", 2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.linear));
            }
            else
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);
                battleResultControl.TitleLose.transform.localScale = Vector3.one;
                iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash(
                    "scale", Vector3.one * 1.1f,
                    "time", 2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.linear));
            }

            // Inherited from ResultAnimationAgent.
            HideEmotionMessage();

            // Started as a separate coroutine and never awaited, so the special result info runs
            // alongside the rest of this sequence.
            if (battleResultControl.ResultMsgWindowFlag)
            {
                StartCoroutine(battleResultControl.ShowSpecialResultInfo());
            }

            //---------------------------------------------------------------
            // 背景
            yield return new WaitForSeconds(2f);
            // A draw only fades its title and starts the draw background effect, parented to
            // AnchorBottom. It never opens the reward dialog.
            if (battleResultControl.IsDraw)
            {
                TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0f);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
            }
            else
            {
                // ShowRewardDialog reports whether a dialog was opened. If so, this loop polls
                // IsRewardWait once per frame and holds the whole sequence until the controller
                // clears it.
                if (ShowRewardDialog(battleResultControl))
                {
                    while (battleResultControl.IsRewardWait)
                    {
                        yield return null;
                    }
                }

                // The win title also blows up to 3x while fading out over 0.2s; the lose title
                // only fades.
                if (isWin)
                {
                    TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0f);
                    iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash(
                        "scale", Vector3.one * 3,
                        "time", 0.2f,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInQuad));
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
                }
                else
                {
                    TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0f);
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
                }
            }
            // The looping BGM is picked from isWin alone, without checking IsDraw.
            yield return new WaitForSeconds(0.2f);
            if (isWin)
            {
                GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
            }
            else
            {
                GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
            }
            //---------------------------------------------------------------
            // 報酬画面
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);
            // Each panel slides back to the local position stored in DefaultPosDict under its own
            // name, which must hold entries for all three keys used here.
            iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash(
                "position", battleResultControl.DefaultPosDict["ClassCharObj"],
                "time", OBJECT_APPEAR_MOVE_SEC,
                "delay", CLASS_CHAR_DELAY_SEC,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo));
            iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash(
                "position", battleResultControl.DefaultPosDict["ResultTitle"],
                "time", OBJECT_APPEAR_MOVE_SEC,
                "delay", RESULT_TITLE_DELAY_SEC,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo));
            iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash(
                "position", battleResultControl.DefaultPosDict["ClassInfo"],
                "time", OBJECT_APPEAR_MOVE_SEC,
                "delay", CLASS_INFO_DELAY_SEC,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo));
            yield return new WaitForSeconds(1f);
            //---------------------------------------------------------------
            // 固定演出（勝利）
            if (isWin)
            {
                PlayWinVoice();
            }
            // Skipped entirely when no class experience was gained, which saves 1.5s: 0.5s for the
            // text, about 0.5s of gauge sounds and 0.5s of settling.
            if (battleResultControl.AddClassExp > 0)
            {
                battleResultControl.SettingAddClassExpTextAnimation();
                yield return new WaitForSeconds(0.5f);
                //---------------------------------------------------------------
                // バトル経験値音演出
                yield return PlayGaugeUpSe();
                yield return new WaitForSeconds(0.5f);
            }

            // Reads DetailData without a null check, so it relies on the finish data having
            // arrived, which is what the reporter's IsEnd checks.
            if (Data.CompetitionBattleFinish.DetailData.IsChampion)
            {
                yield return PlayCompetitionChampionAnimationCoroutine(battleResultControl);
            }

            //---------------------------------------------------------------
            battleResultControl.SetBattlePassGauge(() =>
            {
                // Runs only once the battle pass gauge completes. The next-scene selector is shown
                // first, then the achievement log is prepared and FinishResult is called. RunUI
                // itself returns right after handing over this callback, without waiting for it.
                nextSceneSelector.Show();
                //---------------------------------------------------------------
                // スタンプの保存
                battleResultControl.PrepareAchievementLog();
                //-------------------------------------------------------------------
                // バトル終了後に必要なデータを設定
                battleResultControl.FinishResult();
                battleResultControl.GreySpriteBGVisible = false;
            });
        }

        //---------------------------------------------------------------
        private IEnumerator PlayGaugeUpSe()
        {
            // Ten sound plays spaced 0.05s apart take about 0.5s in total, matching the gauge fill
            // that SettingAddClassExpTextAnimation started.
            SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
            for (int i = 0; i < 10; i++)
            {
                soundMgr.PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
                yield return new WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// 自分がチャンピオンならアニメーションを再生する
        /// </summary>
        private IEnumerator PlayCompetitionChampionAnimationCoroutine(BattleResultUIController controller)
        {
            // Swaps the match title sprite before starting RunMatch. RunMatch is not awaited; the
            // fixed 3s wait is the only time given to the banner before the battle pass gauge
            // begins.
            controller.TitleMatch.spriteName = "colosseum_battle_title_03";
            StartCoroutine(controller.RunMatch());
            yield return new WaitForSeconds(3f);
        }
    }
}
