/*
 * Plays the rank match result screen as one long coroutine. It runs the win, lose or draw title
 * and effects, then the lottery, winner reward, reward and treasure box dialogs. Next it shows
 * class and rank point gauges, the promotion or demotion series outcome or a rank change, a speed
 * challenge notice, the battle pass gauge, the red ether panel and a home dialog, and finally
 * opens the next scene selector. Each stage waits on either a fixed WaitForSeconds or a flag set
 * by a callback or by the result object. State shared with other code includes PlayerStaticData
 * promotion counts, GameMgr._rankWinnerReward and Data.RankMatchFinish.data.
 */
using UnityEngine;
using System.Collections;
using Wizard;
using Wizard.Battle.Mission;

/// <summary>
/// Only RunUI is overridden; the helpers called through this, such as LoadLotteryImage,
/// ShowRewardDialog and PlayWinVoice, are inherited.
/// </summary>
public class RankMatchResultAnimationAgent : ResultAnimationAgent {
	/// <summary>
	/// Every branch tests IsDraw before isWin, so isWin only picks win or lose visuals when the
	/// match was not a draw. The BGM choice near the end reads isWin alone. Nothing after a stage
	/// runs until that stage's wait ends, and FinishResult is only reached once every flag loop has
	/// exited.
	/// </summary>
	public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		// The cut-in camera is turned off before any result UI is shown.
		this.m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

		// 抽選結果の画像がロードされるまで待つ。
		if (battleResultControl.ResultReporter.LotteryData.IsEnable)
		{
			yield return this.LoadLotteryImage(battleResultControl.ResultReporter.LotteryData);
		}

		//勝敗選択
		if (battleResultControl.IsDraw)
		{
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(true);

			// The title starts at ten times its size and fully transparent. Later it fades in and
			// shrinks to scale 1 over 0.2 s, so it reads as dropping onto the screen.
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10;
			battleResultControl.TitleDraw.alpha = 0;
			
			// Background alpha starts at 0 and is later faded to 0.75.
			battleResultControl.Bg.color = new Color32(0, 048, 016, 0);

			// ExAPIリザルト要素
			battleResultControl.ResultTitle.spriteName =  "result_top_lose";
		}
		else if (isWin)
		{
			battleResultControl.TitleWin.transform.localScale = Vector3.one * 10;
			battleResultControl.TitleWin.gameObject.SetActive(true);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			
			battleResultControl.TitleWin.alpha = 0;
			battleResultControl.Bg.color = new Color32(32, 24, 0, 0);

			// ExAPIリザルト要素
			battleResultControl.ResultTitle.spriteName =  "result_top_win";
		}
		else
		{
			battleResultControl.TitleLose.transform.localScale = Vector3.one * 10;
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(true);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			
			battleResultControl.TitleLose.alpha = 0;
			battleResultControl.Bg.color = new Color32(0, 24, 48, 0);

			// ExAPIリザルト要素
			battleResultControl.ResultTitle.spriteName =  "result_top_lose";
		}

        battleResultControl.MainPanel.alpha = 1;

		yield return new WaitForSeconds(0.1f);
		
		// 勝敗パネル
		RankMatchBattleResult mc = battleResultControl.RankMatchBattleResultObject;

        // Rank table entry for the rank held before this battle, in the current format. Its
        // necessary_win and reset_lose are the thresholds the promotion counts are checked against
        // here and in the promotion section below.
        RankInfo matchInfo = Data.Load.data.GetRankInfo(Data.CurrentFormat, mc.BeforeRankLv);

        // 勝敗パネル表示
        if (!mc.IsPromoPrev)
        {
            battleResultControl.SetBackGroundNeedBattlePoint(true);
        }
        else
        {
            // True once the series is decided. For example, with necessary_win 3 and three
            // promotion wins it is true; with two wins and fewer losses than reset_lose it is
            // false.
            bool isMatching = Wizard.PlayerStaticData.UserPromotionWinCount >= matchInfo.necessary_win || Wizard.PlayerStaticData.UserPromotionLoseCount >= matchInfo.reset_lose;
            battleResultControl.SetBackGroundNeedBattlePoint(isMatching);
        }


		//勝敗アニメーション
		if (battleResultControl.IsDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject,
						   iTween.Hash("scale",    Vector3.one,
									   "time",     1.00f * 0.2f,
									   "islocal",  true,
									   "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE, false);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE, false);
		}
		else if (isWin)
		{
			TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject,
						   iTween.Hash("scale",    Vector3.one,
									   "time",     1.00f * 0.2f,
									   "islocal",  true,
									   "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN, false);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN, false);
		}
		else
		{	
			TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject,
						   iTween.Hash("scale",    Vector3.one,
									   "time",     1.00f * 0.2f,
									   "islocal",  true,
									   "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE, false);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE, false);
		}

		// The background fades to 0.75 over 0.5 s while the title is still animating.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);
		
		yield return new WaitForSeconds(0.2f);
		
		// Both arcane rings fade in over 0.5 s and scale to 1 over 2 s, the same length as the 2 s
		// wait further down.
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1.0f);

		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject,
					   iTween.Hash("scale",    Vector3.one,
				                   "time",     1.00f * 2.0f,
				                   "islocal",  true,
					               "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject,
					   iTween.Hash("scale",    Vector3.one,
				                   "time",     1.00f * 2.0f,
				                   "islocal",  true,
					               "easetype", iTween.EaseType.easeOutExpo));

		if (battleResultControl.IsDraw)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
			
			// The scale is set exactly to 1 before the slow linear grow to 1.1, so the 2 s drift
			// always starts from the same size.
			battleResultControl.TitleDraw.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject,
						   iTween.Hash("scale",    Vector3.one * 1.1f,
									   "time",     1.00f * 2.0f,
									   "islocal",  true,
									   "easetype", iTween.EaseType.linear));
		}
		else if (isWin)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);
			
			battleResultControl.TitleWin.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject,
						   iTween.Hash("scale",    Vector3.one * 1.1f,
									   "time",     1.00f * 2.0f,
									   "islocal",  true,
									   "easetype", iTween.EaseType.linear));
		}
		else
		{	
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);
			
			battleResultControl.TitleLose.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject,
						   iTween.Hash("scale",    Vector3.one * 1.1f,
									   "time",     1.00f * 2.0f,
									   "islocal",  true,
									   "easetype", iTween.EaseType.linear));
		}
		
		// Emotion messages are hidden before the 2 s hold on the title.
		this.HideEmotionMessage();

		// 特殊リザルトメッセージ表示処理を開始する
		if (battleResultControl.ResultMsgWindowFlag)
		{
			// ここで開始しておかないと CreateLotteryDialog() の処理待ち中にコルーチンが止まってしまう。
			StartCoroutine(battleResultControl.ShowSpecialResultInfo());
		}

		// This matches the 2 s arcane and title tweens started above.
		yield return new WaitForSeconds(2f);

		if (battleResultControl.ResultReporter.LotteryData.IsEnable)
		{
			yield return this.CreateLotteryDialog(battleResultControl.ResultReporter.LotteryData);
		}
				
		// 勝ち演出実行
		RankWinnerReward winnerReward = GameMgr.GetIns()._rankWinnerReward;
		// With no reward object in GameMgr, the grade and rank name saved in player prefs are used
		// to rebuild one.
		if (winnerReward == null)
		{
			// 放置対応で生成されていないパターンを考慮する
			int grade = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE);
			string rankName = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING);
			// A reward object is only rebuilt when the grade is nonzero and the name is non-empty;
			// otherwise winnerReward stays null and every winner reward step is skipped.
			if (grade != 0 && rankName != "")
			{
				winnerReward = UIManager.GetInstance().createRankWinnerReward();
				GameMgr.GetIns()._rankWinnerReward = winnerReward;
				winnerReward.SetInfomation(grade,rankName);
				// It is created hidden; it is shown only on a win, below.
				winnerReward.gameObject.SetActive(false);
			}
		}
		if (winnerReward != null)
		{
			if (isWin)
			{
				// The reward is shown for a fixed 3 s. Its hide coroutine is started but not
				// awaited, so it overlaps the next steps.
				float realTime = 3f;
				StartCoroutine(winnerReward.ResultWinnerReward());
				yield return new WaitForSeconds(realTime);
				StartCoroutine(winnerReward.HideRewardObject());
			}
		}

		// 報酬情報表示する
		if (!battleResultControl.IsDraw)
		{
			// The reward dialog is skipped on a draw. When ShowRewardDialog returns true, this
			// loop polls IsRewardWait every frame until it clears.
			if (this.ShowRewardDialog(battleResultControl, false))
			{
				while (battleResultControl.IsRewardWait)
				{
					yield return null;
				}
			}
		}

		if (Data.RankMatchFinish.data != null)
		{
			var reward = Data.RankMatchFinish.data.TreasureBoxCpResultInfo;
			// The grade-up animation and the box reward dialog are each awaited in turn, the
			// animation first.
			if (reward.IsPlayGradeUpAnimation())
			{
				yield return this.TreasureBoxCpOpenBoxAnimation(battleResultControl, reward.AfterGrade);
			}
			if (reward.IsBoxOpened())
			{
				yield return this.CreateTreasureBoxCpRewardDialog(reward);
			}
		}

		//画面移動
		if (battleResultControl.IsDraw)
		{
			// Exit animations: the title fades out over 0.2 s, the win title also grows to three
			// times its size, and a back effect plays at the bottom anchor.
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0.0f);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else if (isWin)
		{
			TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0.0f);
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject,
						   iTween.Hash("scale",    Vector3.one * 3f,
									   "time",     1.00f * 0.2f,
									   "islocal",  true,
									   "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else
		{	
			TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0.0f);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}

		// 勝ち演出消去
		if (winnerReward != null)
		{
			// The reward object is removed and the GameMgr slot cleared, so the next result does
			// not find a stale object.
			winnerReward.RemoveObject();
			GameMgr.GetIns()._rankWinnerReward = null;
		}

		// リザルトUI動作開始
		yield return new WaitForSeconds(0.2f);
		
		if (isWin)
		{
			// A draw has isWin false here, so it gets the lose loop.
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
		}
		else
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
		}
		// The panels below slide to the positions stored in DefaultPosDict, with staggered delays
		// of 0.1, 0.0, 0.3 and 0.4 s.
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER, false);

		//クラスキャラ表示
		iTween.MoveTo(battleResultControl.ClassCharObj.gameObject,
					  iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"],
					              "time",     0.5f,
						          "delay",    0.1f,
					              "islocal",  true,
					              "easetype", iTween.EaseType.easeOutExpo));

		//表記変更テスト
		iTween.MoveTo(battleResultControl.ResultTitle.gameObject,
					  iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"],
					              "time",     0.5f,
						          "delay",    0.0f,
					              "islocal",  true,
					              "easetype", iTween.EaseType.easeOutExpo));

		//クラスポイント表示
		iTween.MoveTo(battleResultControl.ClassInfo.gameObject,
					  iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"],
					              "time",     0.5f,
						          "delay",    0.3f,
					              "islocal",  true,
					              "easetype", iTween.EaseType.easeOutExpo));

		//ランクマッチ表示
		if (!mc.IsPromoPrev)
		{
			// The rank panel slides in here only outside a promotion series. During a series it is
			// moved in only once the series ends.
			iTween.MoveTo(mc.RankInfo.gameObject,
						  iTween.Hash("position", battleResultControl.DefaultPosDict["RankInfo"],
						              "time",     0.5f,
							          "delay",    0.4f,
						              "islocal",  true,
						              "easetype", iTween.EaseType.easeOutExpo));
		}

		// The 1 s wait covers the longest slide, which is a 0.4 s delay plus 0.5 s of motion, or
		// 0.9 s.
		yield return new WaitForSeconds(1f);
		
		// The streak labels fade in and slide in from 50 units to the right, but only when
		// WinCount is above 1.
		if (mc.WinCount > 1)
		{
			TweenAlpha.Begin(mc.WinsObj.labels[0].gameObject, 0.30f, 1);
			TweenAlpha.Begin(mc.WinsObj.labels[1].gameObject, 0.30f, 1);
			iTween.MoveFrom(mc.WinsObj.gameObject, iTween.Hash("x", mc.WinsObj.transform.localPosition.x + 50,
			                                                   "time", 0.5f,
			                                                   "islocal",  true,
			                                                   "easetype", iTween.EaseType.easeOutExpo));
		}
		if (isWin)
		{
			PlayWinVoice();
		}

		//ドーピング取得時（バトルポイント取得含む）ここからーー－－－－－
		if (battleResultControl.AddClassExp > 0)
		{
			// The class exp gauge takes about 1.5 s: 0.5 s, then ten ticks of 0.05 s each with a
			// gauge sound, then 0.5 s more.
			battleResultControl.SettingAddClassExpTextAnimation();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP, false);
				yield return new WaitForSeconds(0.05f);
			}
			yield return new WaitForSeconds(0.5f);
		}

		//ドーピング取得時（バトルポイント取得含む）ここまでーー－－－－－

        //ランクマッチ計算-------
        if (mc.IsPromoPrev)
        {
            //ランク昇格戦、降格戦の場合の通り
            StartCoroutine(mc.RunMatchUI());
            // The series display is given a fixed 3.5 s before the outcome is checked.
            yield return new WaitForSeconds(3.5f);

            bool isEndPromo = false;
            // 昇格戦勝利時の通り
            if (Wizard.PlayerStaticData.UserPromotionWinCount >= matchInfo.necessary_win)
            {
                isEndPromo = true;
                StartCoroutine(mc.RunTierUp());
                // mc is this same RankMatchBattleResultObject. The loop below waits each frame
                // until IsRunUIStop is cleared elsewhere.
                battleResultControl.RankMatchBattleResultObject.IsRunUIStop = true;
                while (battleResultControl.RankMatchBattleResultObject.IsRunUIStop)
                {
                    yield return null;
                }
                //過渡
                yield return new WaitForSeconds(0.5f);
            }
            // 降格戦敗北時の通り
            else if (Wizard.PlayerStaticData.UserPromotionLoseCount >= matchInfo.reset_lose)
            {
                isEndPromo = true;
                // A lost series gets a fixed 3 s instead of a flag wait.
                StartCoroutine(mc.RunFailed());
                yield return new WaitForSeconds(3f);
            }

            // 勝敗パネル処理
            if (isEndPromo)
            {
                // Once a series ends, the match count is reset and the rank panel, held back
                // earlier, slides into place.
                Wizard.PlayerStaticData.UserPromotionMatchCount = 0;
                iTween.MoveTo(mc.RankInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["RankInfo"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
                yield return new WaitForSeconds(0.5f);
            }
        }

        // 昇格戦か降格戦勝利後は通さない
        if (!mc.IsPromoPrev || !mc.IsPromoNow)
        {
            // 降格戦ポイント計算
            if (mc.BasicExp_and_SuperiorBonus != 0)
            {
                // These gauges run unless the player was in a series both before and after this
                // battle. For example, IsPromoPrev true with IsPromoNow false, meaning the series
                // just ended, still runs them. Each gauge uses the same 1.5 s tick pattern as the
                // class exp gauge.
                mc.SettingAddRankExpTextAnimation();
                yield return new WaitForSeconds(0.5f);
                for (int i = 0; i < 10; i++)
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP, false);
                    yield return new WaitForSeconds(0.05f);
                }
                //過渡
                yield return new WaitForSeconds(0.5f);
            }
            // ランクボーナス
            if (mc.RankExpBonus > 0)
            {
                // The rank bonus gauge is added only when RankExpBonus is positive.
                mc.AddRankExpBonus();
                yield return new WaitForSeconds(0.5f);
                for (int i = 0; i < 10; i++)
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP, false);
                    yield return new WaitForSeconds(0.05f);
                }
                //過渡
                yield return new WaitForSeconds(0.5f);
            }
        }

        // 昇格戦か降格戦勝利後は通さない
        if (!mc.IsPromoPrev && !mc.IsPromoNow)
        {
            // ランクアップ＆ダウン
            if (PlayerStaticData.UserRankCurrentFormat() > mc.BeforeRankLv)
            {
                // A rank change is shown only when no series was running before or after this
                // battle. The current rank is compared with BeforeRankLv, and both branches wait
                // on IsRunUIStop the same way.
                StartCoroutine(mc.RunRankUp());
                battleResultControl.RankMatchBattleResultObject.IsRunUIStop = true;
                while (battleResultControl.RankMatchBattleResultObject.IsRunUIStop)
                {
                    yield return null;
                }
                //過渡
                yield return new WaitForSeconds(0.5f);
            }
            else if (PlayerStaticData.UserRankCurrentFormat() < mc.BeforeRankLv)
            {
                StartCoroutine(mc.RunRankDown());
                battleResultControl.RankMatchBattleResultObject.IsRunUIStop = true;
                while (battleResultControl.RankMatchBattleResultObject.IsRunUIStop)
                {
                    yield return null;
                }
                //過渡
                yield return new WaitForSeconds(0.5f);
            }
        }

        // 昇格戦が開始された場合
        if (!mc.IsPromoPrev && mc.IsPromoNow)
        {
            // No series was running before this battle but one is now, so the series start is
            // shown for a fixed 3 s.
            StartCoroutine(battleResultControl.RunMatch());
            yield return new WaitForSeconds(3f);
        }
		//ランクマッチ計算ここまで---------
        
		if (Data.RankMatchFinish.data != null)
		{
            // The notice appears only when an announce time is present. That time is converted to
            // local time and put into the SpeedChallenge_0002 text.
            if ( Data.RankMatchFinish.data.SpeedChallengeAnnounceTime != null)
            {
	            SystemText systemText = Data.SystemText;
	            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
	            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
	            dialog.SetTitleLabel(systemText.Get("SpeedChallenge_0001"));
	            dialog.SetSize(DialogBase.Size.M);
	            GameObject speedChallengeObject = Instantiate(Resources.Load("UI/layoutParts/Dialog/DialogSpeedChallenge")) as GameObject;
	            dialog.SetObj(speedChallengeObject);
	            Wizard.UI.Dialog.DialogSpeedChallenge dialogComp = speedChallengeObject.GetComponent<Wizard.UI.Dialog.DialogSpeedChallenge>();
	            string endTime = Wizard.ConvertTime.ToLocal(Data.RankMatchFinish.data.SpeedChallengeAnnounceTime.Value, Wizard.ConvertTime.FORMAT.TIME_DATE_LONG_SPECIAL);
	            string message = string.Format(systemText.Get("SpeedChallenge_0002"), endTime);
	            dialogComp.SetText(message);
	            dialogComp.SetTexture("banner_000764");
	            
	            // The coroutine waits every frame until the player closes the dialog.
	            while(dialog.IsOpen())
	            {
		            yield return null;
	            }
            }
        }

		// バトルパスゲージ
		bool battlePathUIFinish = false;
		// The callback sets the captured local flag; the loop below waits every frame until it
		// does.
		battleResultControl.SetBattlePassGauge(() => {
			battlePathUIFinish = true;
		});
		while (!battlePathUIFinish)
		{
			yield return null;
		}
		
		//　レッドエーテル表示
		if (Data.RedEtherCampaignResultData != null)
		{
			bool isFinishRedEther = false;
			// The red ether panel is awaited through its callback, and then its reward list dialog
			// is awaited.
			RedEtherCampaignPanel.Create(
				battleResultControl.gameObject, Data.RedEtherCampaignResultData,
				battleResultControl,
				() => { isFinishRedEther = true;}
			);
			while (!isFinishRedEther)
			{
				yield return null;
			}
			yield return this.ShowRewardDialog(Data.RedEtherCampaignResultData.RewardList);
		}

		//	IZ期間限定ミッション達成表示
		if (battleResultControl.ResultReporter.HomeDialogData != null && battleResultControl.ResultReporter.HomeDialogData.IsEnable)
		{
			bool homeDialogFinish = false;
			// The home dialog is shown only when HomeDialogData exists and is enabled, and it is
			// awaited through its callback.
			MyPageHomeDialog.Create(
				UIManager.GetInstance().HomeDialogPrefab,
				battleResultControl.resultReporter.HomeDialogData,
				() => { homeDialogFinish = true; }
			);
			while (!homeDialogFinish)
			{
				yield return null;
			}
		}

		// バトルリザルト終了
		battleResultControl.GreySpriteBGVisible = false;
		// When all dialogs are done, the next scene selector is shown, the achievement log
		// prepared, and FinishResult ends the result.
		nextSceneSelector.Show();
		battleResultControl.PrepareAchievementLog();

		battleResultControl.FinishResult();
	}
}
