/*
 * Plays the result sequence after a room-match battle and then sends the client back to the room
 * or to another scene. RunUI animates the win, lose or draw title. It then waits through the
 * optional steps in a fixed order: special-result info, lottery, rewards, treasure box,
 * battle-pass gauge and red ether. Only after these does it call returnRoom. returnRoom has three
 * paths: a replay ends to the scene stored in the replay info, and a live watcher waits in
 * StartCheckState until the room's battle count moves past its watched count. A player either
 * reuses the active room connection or rebuilds one through PrepareRoom from the recovery data.
 */
using System.Collections;
using UnityEngine;
using Wizard;
using Wizard.RoomMatch;

public class RoomMatchResultAnimationAgent : ResultAnimationAgent
{
    /// <summary>
    /// 赤エーテルインストール案内までの待機時間(意図しない永久ロック防止)
    /// </summary>
    const float RED_ETHER_WAIT_TIME_MAX = 5f;
    /// <summary>
    /// UI再生
    /// </summary>
    /// <param name="battleResultControl"></param>
    /// <returns></returns>
    public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {

        // needLottery stays false while watching, so both the QR image load here and the lottery
        // dialog later in the sequence are skipped for watchers; otherwise it follows
        // LotteryData.IsEnable.
        var needLottery = false;
        // リプレイの場合は抽選端末用のQRコードを表示しない
        if (!GameMgr.GetIns().IsWatchBattle)
        {
            needLottery = battleResultControl.ResultReporter.LotteryData.IsEnable;
        }

        // The image load is awaited, so no title animation starts until it has returned.
        if (needLottery)
        {
            //抽選用qrコード画像の読み込み
            yield return LoadLotteryImage(battleResultControl.ResultReporter.LotteryData);
        }
        // 操作していてもおかしくないのでゴーストをアクティブにしておく
        m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

        // Each branch starts its title at ten times its size and fully transparent, and gives the
        // background a tint with zero alpha, so the tweens after the short wait can shrink the
        // title to scale 1 and fade both in.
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

        // The main panel is shown at full alpha at once; the chosen title inside it is still
        // invisible because its own alpha was set to 0 above.
        battleResultControl.MainPanel.alpha = 1;

        yield return new WaitForSeconds(0.1f);

        // Over 0.2 s the active title goes from alpha 0 to 1 and from scale 10 to 1 with
        // easeInQuad, together with a result sound and a jingle; a draw plays the same two sounds
        // as a loss.
        if (battleResultControl.IsDraw)
        {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1);
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        }
        else
        {
            // The achievement log is prepared for a win or a loss only, never for a draw.
            battleResultControl.PrepareAchievementLog();

            if (isWin)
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
        }

        // Fades the background from its zero alpha up to 0.75 over 0.5 s.
        TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

        yield return new WaitForSeconds(0.2f);

        // Both arcane objects fade to full alpha in 0.5 s while growing to scale 1 over 2 s with
        // easeOutExpo.
        TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1);
        TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1);
        iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        // The title scale is set straight to 1, the end value of the earlier 0.2 s shrink, so the
        // slow linear growth to 1.1 over 2 s always starts from 1; the matching title effect plays
        // at the origin.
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

        // 吹き出しを閉じる
        HideEmotionMessage();

        // 結果表示を閉じる前にOK時の演出待ちを行う
        if (battleResultControl.ResultMsgWindowFlag)
        {
            // Waiting on the special-result coroutine holds the whole sequence until it finishes;
            // without that info the title simply stays for a fixed 2 s.
            yield return StartCoroutine(battleResultControl.ShowSpecialResultInfo());
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }

        // The lottery dialog comes after the title stage and before any reward dialog, and runs
        // only when the image was loaded at the start.
        if (needLottery)
        {
            //抽選ダイアログ生成
            yield return CreateLotteryDialog(battleResultControl.ResultReporter.LotteryData);
        }

        // リプレイとか案内とか全部消してから
        if (ShowRewardDialog(battleResultControl))
        {
            // When ShowRewardDialog reports a dialog, the coroutine checks once per frame until
            // the controller's IsRewardWait turns false.
            while (battleResultControl.IsRewardWait)
            {
                yield return null;
            }
        }

        // Treasure-box steps need finish data and run only for a battle that is neither a replay
        // nor watched.
        if (Data.RoomMatchFinish.data != null
            && !GameMgr.GetIns().IsReplayBattle
            && !GameMgr.GetIns().IsWatchBattle)
        {
            var boxInfo = Data.RoomMatchFinish.data.TreasureBoxCpResultInfo;

            // とりあえずアニメーション用
            // 開封は普通に進行
            if (boxInfo.IsPlayGradeUpAnimation())
            {
                // The grade-up animation is awaited first, so an opened-box reward dialog appears
                // after it; each of the two steps can run without the other.
                yield return TreasureBoxCpOpenBoxAnimation(battleResultControl, boxInfo.AfterGrade);
            }

            if (boxInfo.IsBoxOpened())
            {
                yield return CreateTreasureBoxCpRewardDialog(boxInfo);
            }
        }

        // The battle-pass gauge signals its end through this callback, which also calls
        // FinishResult on the controller; the flag is polled every frame so the red-ether and
        // return steps wait for it.
        var isFinishBattlePass = false;
        battleResultControl.SetBattlePassGauge(() =>
        {
            battleResultControl.FinishResult();
            isFinishBattlePass = true;
        });

        while (!isFinishBattlePass)
        {
            yield return null;
        }

        // The red-ether panel is created under the result controller's object and reports
        // completion through its callback.
        if (Data.RedEtherCampaignResultData != null)
        {
            var isFinishRedEther = false;
            RedEtherCampaignPanel.Create(
                battleResultControl.gameObject,
                Data.RedEtherCampaignResultData,
                battleResultControl,
                () => isFinishRedEther = true);

            // EVENT_CLIENT-156については受け取れるようにする前提のため、無限ロック確定なので時間が来たら強制アンロック
            float time = 0;
            // The loop ends when the callback sets the flag or once RED_ETHER_WAIT_TIME_MAX
            // seconds of frame time have passed, whichever comes first; at 60 frames per second
            // that is about 300 frames. The reward dialog below is shown in both cases.
            while (!isFinishRedEther)
            {
                time += Time.deltaTime;

                if (time >= RED_ETHER_WAIT_TIME_MAX)
                {
                    break;
                }

                yield return null;
            }

            // 赤エーテル報酬獲得演出
            yield return ShowRewardDialog(Data.RedEtherCampaignResultData.RewardList);
        }

        // The grey background is hidden only after every dialog above has closed, right before
        // returnRoom picks the destination.
        battleResultControl.GreySpriteBGVisible = false;

        returnRoom();

    }

    /// <summary>
    /// Chooses where the client goes once the result sequence ends, using the watch and replay
    /// flags on GameMgr and the room's connection controller.
    /// </summary>
    private void returnRoom()
    {
        if (GameMgr.GetIns().IsWatchBattle)
        {
            // リプレイでは観戦できない
            if (GameMgr.GetIns().IsReplayBattle)
            {
                // Replay end runs on the UIManager so the coroutine is not tied to this agent's
                // object; the scene to return to comes from the replay info, not the room. Its agent goes as at a retire.
                ToolboxGame.RealTimeNetworkAgent.DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.Replay);
                UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(() =>
                {
                    // The replay watched its record (Matching_RoomWatch): the watch ends with it.
                    GameMgr.GetIns().IsWatchBattle = false;
                    var backToScene = Data.ReplayBattleInfo.ReplayEndBackScene;
                    var backToSceneParam = Data.ReplayBattleInfo.ReplayEndBackSceneParam;
                    UIManager.GetInstance().ChangeViewScene(backToScene, backToSceneParam);
                }));
                return;
            }
            // A live watcher resets the watch handlers of both sides and hands off to
            // StartCheckState, which ends the battle only once the room's battle count changes.
            var op_controller = RoomBase.ConnectController.OwnCtrl as PlayerControllerForWatching;
            var en_controller = RoomBase.ConnectController.OppoCtrl as PlayerControllerForWatching;
            op_controller.ResetWatchHandler();
            en_controller.ResetWatchHandler();
            StartCoroutine(this.StartCheckState(op_controller, en_controller));
        }
        else
        {
            // With the room connection still active, the battle count goes up by one and the
            // battle ends straight back to the Room scene.
            if (RoomBase.IsConnectControllerActive())
            {
                RoomBase.ConnectController.TotalBattleNum++;
                GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Room);
                return;
            }

            // 復帰対戦待機画面へ戻る
            PrepareRoom(
                Data.BattleRecoveryInfo.is_owner ? RoomConnectController.PositionMode.Host : RoomConnectController.PositionMode.Guest,
                Data.BattleRecoveryInfo.BattleParameterInstance,
                Data.BattleRecoveryInfo.roomId,
                PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT),
                PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_GUILD_WATCH_PERMIT),
                Data.BattleRecoveryInfo.ConventionInfo,
                Data.BattleRecoveryInfo.IsGatheringRoom,
                Data.BattleRecoveryInfo.CanUseNonPossessionCard,
                () =>
                {
                    // Inside the callback the rebuilt room is marked set up, its battle count is
                    // incremented and the opponent's viewer id is restored from the recovery info
                    // before the battle ends to Room; the end callback then flags the room as a
                    // recovery room.
                    RoomBase.OnAlreadySetup();
                    RoomBase.ConnectController.TotalBattleNum++;
                    RoomBase.ConnectController.OppoCtrl.Target.ViewerId = Data.BattleRecoveryInfo.opponent_viewer_id;

                    GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Room,
                        () => RoomBase.GetInstance().IsRecoveryRoom = true);
                }
            );
        }
    }

    /// <summary>
    /// Builds a new RoomConnectController from the given settings while the center loading
    /// indicator is shown, then closes the indicator and runs callback. It also reads the
    /// guild-invite flag from BattleRecoveryInfo rather than from a parameter. All of this runs
    /// synchronously in a single call.
    /// </summary>
    public void PrepareRoom(RoomConnectController.PositionMode mode, BattleParameter battleParameter, string roomId, bool isPermitFriendWatch, bool isPermitGuildWatch,
                        ConventionInfo conventionInfo, bool isGathering, bool canUseNonPossessionCard, System.Action callback)
    {
        UIManager.GetInstance().createInSceneCenterLoading(true, false, true);

        var param = new RoomConnectController.InitializeParameter(mode, battleParameter, roomId);
        param.IsPermitFriendWatch = isPermitFriendWatch;
        param.IsPermitGuildWatch = isPermitGuildWatch;
        param.ConventionInfo = conventionInfo;
        param.IsGathering = isGathering;

        // Turn selection is set only for a convention room; otherwise the parameter keeps its
        // default.
        if (conventionInfo != null)
        {
            param.IsEnableTurnSelect = conventionInfo.IsSelectableTurn;
        }

        var controller = new RoomConnectController(param);
        controller.InitPlayerController();
        controller.IsEnableGuildInviteButton = Data.BattleRecoveryInfo.IsEnableGuildInviteButton;

        // A convention room shows an ID read from player prefs, but a gathering room replaces it
        // with the last five characters of roomId: "ABCDEFG" shows "CDEFG", while an ID of five or
        // fewer characters is shown whole.
        if (conventionInfo != null)
        {
            controller.DisplayRoomID = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID);
        }
        if (isGathering)
        {
            controller.DisplayRoomID = roomId.Length > 5 ? roomId.Substring(roomId.Length - 5, 5) : roomId;
        }

        controller.CanUseNonPossessionCard = canUseNonPossessionCard;

        UIManager.GetInstance().closeInSceneCenterLoading(true, false);

        // callback is invoked directly, so a null callback throws here, after the loading
        // indicator has closed.
        callback.Invoke();
    }
    /// <summary>
    /// Checks every frame while the watched-battle count equals the room's battle count, stopping
    /// early if the controller is released. It then copies the battle count into the watched count
    /// so the next call waits again. It clears received events and watch dispatch for both sides
    /// and ends the battle to Room.
    /// </summary>
    IEnumerator StartCheckState(PlayerControllerForWatching pcontroller, PlayerControllerForWatching ocontroller)
    {
        while (RoomBase.ConnectController.TotalWatchBattleNum == RoomBase.ConnectController.TotalBattleNum)
        {
            if (RoomBase.ConnectController.IsRelease) break;
            yield return null;
        }
        RoomBase.ConnectController.TotalWatchBattleNum = RoomBase.ConnectController.TotalBattleNum;
        pcontroller.ResetReceiveEvent();
        ocontroller.ResetReceiveEvent();
        RoomBase.ConnectController.RemoveWatchEventDispath(true);
        RoomBase.ConnectController.RemoveWatchEventDispath(false);
        GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Room);
    }
}
