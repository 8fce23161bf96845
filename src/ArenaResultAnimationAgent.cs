/*
 * Plays the arena result screen as one coroutine. A draw is checked before isWin at every branch
 * point, so it shows the draw title; otherwise isWin picks the win or lose title. Steps are timed
 * with WaitForSeconds while iTween and TweenAlpha animations run alongside. Blocking steps such as
 * the reward dialogs, the battle pass gauge and the red ether panel are awaited by polling a flag
 * each frame. The sequence ends by showing nextSceneSelector, preparing the achievement log and
 * calling FinishResult.
 */
using System.Collections;
using UnityEngine;

//! 決闘場の結果表示.
public class ArenaResultAnimationAgent : ResultAnimationAgent
{
	//! 結果アニメーション.
	/*!
		@param	battleResultControl	BattleResultUIController.
		@param	nextSceneSelector	INextSceneSelector.
		@param	isWin true = 勝利演出 
	*/
	public override IEnumerator RunUI( BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		// m_BattleCamera is held by the base class; its cut-in camera is switched off before any
		// result UI is touched.
		m_BattleCamera.m_CutInCamera.gameObject.SetActive( false);

		// 引き分け時の表示対応
		if( battleResultControl.IsDraw == true){
			// タイトル選択
			battleResultControl.TitleWin.gameObject.SetActive( false);
			battleResultControl.TitleLose.gameObject.SetActive( false);
			// Each branch leaves exactly one title object active and gives it scale 10 and alpha 0
			// as start values for the shrink-and-fade intro. The background colour gets alpha 0
			// here and is faded up to 0.75 later.
			battleResultControl.TitleDraw.gameObject.SetActive( true);
			
			// 大きさ
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10.0f;
			
			// 透明度
			battleResultControl.TitleDraw.alpha = 0.0f;
			
			// 背景の色
			battleResultControl.Bg.color = new Color32( 0, 48, 16, 0);
			
			// テロップ
			battleResultControl.ResultTitle.spriteName = "result_top_lose";				// lose のみ（既存リソースを使い回します）
		}
		// 勝利時の表示対応
		else if( isWin == true){
			// タイトル選択
			battleResultControl.TitleWin.gameObject.SetActive( true);
			battleResultControl.TitleLose.gameObject.SetActive( false);
			battleResultControl.TitleDraw.gameObject.SetActive( false);
			
			// 大きさ
			battleResultControl.TitleWin.transform.localScale = Vector3.one * 10.0f;
			
			// 透明度
			battleResultControl.TitleWin.alpha = 0.0f;
			
			// 背景の色
			battleResultControl.Bg.color = new Color32( 32, 24, 0, 0);
			
			// テロップ
			battleResultControl.ResultTitle.spriteName = "result_top_win";
		}
		// 敗北時の表示対応
		else{
			// タイトル選択
			battleResultControl.TitleWin.gameObject.SetActive( false);
			battleResultControl.TitleLose.gameObject.SetActive( true);
			battleResultControl.TitleDraw.gameObject.SetActive( false);
			
			// 大きさ
			battleResultControl.TitleLose.transform.localScale = Vector3.one * 10.0f;
			
			// 透明度
			battleResultControl.TitleLose.alpha = 0.0f;
			
			// 背景の色
			battleResultControl.Bg.color = new Color32( 0, 24, 48, 0);
			
			// テロップ
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		
		// メインパネルを表示.
		battleResultControl.MainPanel.alpha = 1.0f;
		
		// A 0.1 s pause after the main panel turns opaque, before the title intro begins.
		yield return new WaitForSeconds( 0.1f);

		// 結果タイトルを表示.
		if( battleResultControl.IsDraw == true){
			// 引分け表示.
			TweenAlpha.Begin( battleResultControl.TitleDraw.gameObject, 0.2f, 1.0f);
			// From the preset scale 10 and alpha 0, the title shrinks to 1 with easeInQuad and
			// fades to 1, both over 0.2 s.
			iTween.ScaleTo( battleResultControl.TitleDraw.gameObject, iTween.Hash( "scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_RESULT_YOULOSE, false);	// ※引き分け時も 勝利敗北演出はlose
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_JINGLE_LOSE, false);
		}
		else if( isWin == true){
			// 勝利
			TweenAlpha.Begin( battleResultControl.TitleWin.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo( battleResultControl.TitleWin.gameObject, iTween.Hash( "scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));

			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_RESULT_YOUWIN, false);
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_JINGLE_WIN, false);
		}
		else{
			// 敗北
			TweenAlpha.Begin( battleResultControl.TitleLose.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo( battleResultControl.TitleLose.gameObject, iTween.Hash( "scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));

			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_RESULT_YOULOSE, false);
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_JINGLE_LOSE, false);			
		}
		
		// 背景を表示
		TweenAlpha.Begin( battleResultControl.Bg.gameObject, 0.5f, 0.75f);
		
		// The 0.2 s lets the title intro finish before the effect backgrounds start.
		yield return new WaitForSeconds( 0.2f);
		
		// 演出BG表示
		TweenAlpha.Begin ( battleResultControl.ArcaneIn.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin ( battleResultControl.ArcaneOut.gameObject, 0.5f, 1.0f);
		
		// ArcaneIn and ArcaneOut ease out to unit scale over 2 s, the same length as the hold
		// below; their start scale is not set in this method.
		iTween.ScaleTo( battleResultControl.ArcaneIn.gameObject, iTween.Hash( "scale", Vector3.one, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo( battleResultControl.ArcaneOut.gameObject, iTween.Hash( "scale", Vector3.one, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

		//　タイトル文字演出
		if( battleResultControl.IsDraw == true){
			GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero);
			
			// Snapping the scale to 1 gives the linear growth to 1.1 a fixed start, and that
			// growth runs through the 2 s hold below.
			battleResultControl.TitleDraw.transform.localScale = Vector3.one;
			iTween.ScaleTo( battleResultControl.TitleDraw.gameObject, iTween.Hash( "scale", Vector3.one * 1.1f, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		else if( isWin == true){
			GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero);
			
			battleResultControl.TitleWin.transform.localScale = Vector3.one;
			iTween.ScaleTo( battleResultControl.TitleWin.gameObject, iTween.Hash( "scale", Vector3.one * 1.1f, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		else{
			GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero);
			
			battleResultControl.TitleLose.transform.localScale = Vector3.one;
			iTween.ScaleTo( battleResultControl.TitleLose.gameObject, iTween.Hash( "scale", Vector3.one * 1.1f, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		
		HideEmotionMessage();
		if( battleResultControl.ResultMsgWindowFlag == true){
			// ShowSpecialResultInfo runs as its own coroutine; this sequence does not wait for it
			// and moves on after the 2 s hold.
			StartCoroutine( battleResultControl.ShowSpecialResultInfo());
		}
		
		yield return new WaitForSeconds( 2.0f);

		// 勝者報酬の取得.
		{
			// The reward object is reused from GameMgr when present. Otherwise it is rebuilt only
			// when the saved grade is non-zero and the saved text is not empty, then stored back
			// on GameMgr and created inactive. With a saved grade of 0, nothing is created and the
			// reward step is skipped.
			Wizard.RankWinnerReward winnerReward = GameMgr.GetIns()._rankWinnerReward;
			if( winnerReward == null)
			{
				int grade = Wizard.PlayerPrefsWrapper.GetValue( Wizard.PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE);
				string rewardText = Wizard.PlayerPrefsWrapper.GetValue( Wizard.PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING);
				if( grade != 0 && rewardText != "")
				{
					winnerReward = UIManager.GetInstance().createRankWinnerReward();
					GameMgr.GetIns()._rankWinnerReward = winnerReward;
					winnerReward.SetInfomation( grade, rewardText);
					winnerReward.gameObject.SetActive( false);
				}
			}
		
			// 勝者報酬
			if( winnerReward != null)
			{
				// 勝利時
				if( isWin == true)
				{
					// Only a win plays the winner reward, and the sequence waits a fixed 3 s
					// rather than waiting for the reward coroutine to end.
					const float rewardPlayTime = 3.0f;
					StartCoroutine( winnerReward.ResultWinnerReward());
					yield return new WaitForSeconds( rewardPlayTime);
					StartCoroutine( winnerReward.HideRewardObject());	// 表示演出が終わっていないのに、このタイミングで消える可能性がある。
				}
			}
		}

		// 勝利.
		/*!
			@note　ドロー時は、ランク上昇を表示しないため、報酬演出処理を止める
		*/
		if( battleResultControl.IsDraw == false &&
			ShowRewardDialog( battleResultControl, false, false, false) == true){	// 魂の結晶（進化の羽、紅玉の欠片）のスロットは表示しない
			// This step is skipped on a draw. When ShowRewardDialog returns true, IsRewardWait is
			// polled once per frame and the sequence resumes on the first frame it reads false.
			while( battleResultControl.IsRewardWait == true){
				yield return null;
			}
		}

		// ドロップ報酬（決闘場のみ）
		if( Wizard.Data.ArenaBattleFinish.data != null) {
			// With no arena finish data, the drop step is skipped. The grade-up animation, if
			// flagged, is awaited before the box-open dialog, so the two never overlap.
			Wizard.TreasureBoxCpResultInfo treasureBoxCpResultInfo = Wizard.Data.ArenaBattleFinish.data.TreasureBoxCpResultInfo;
			// ランクアップ演出再生が挿入されているかどうか
			if(treasureBoxCpResultInfo.IsPlayGradeUpAnimation()) {
				yield return TreasureBoxCpOpenBoxAnimation(battleResultControl, treasureBoxCpResultInfo.AfterGrade);
			}
			if(treasureBoxCpResultInfo.IsBoxOpened()) {
				yield return CreateTreasureBoxCpRewardDialog(treasureBoxCpResultInfo);
			}
		}

		// タイトルを非表示
		if( battleResultControl.IsDraw == true){
			// Each branch fades its title out over 0.2 s and starts its back effect parented to
			// AnchorBottom; only the win title also grows to 3x while fading.
			TweenAlpha.Begin( battleResultControl.TitleDraw.gameObject, 0.2f, 0.0f);
			
			// エフェクト（勝利演出だけは こっちのみ）
			GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else if( isWin == true){
			TweenAlpha.Begin( battleResultControl.TitleWin.gameObject, 0.2f, 0.0f);
			
			// 背景IN.
			iTween.ScaleTo( battleResultControl.TitleWin.gameObject, iTween.Hash( "scale", Vector3.one * 3.0f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			
			// エフェクト（勝利演出だけは こっちのみ）
			GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else{
			TweenAlpha.Begin( battleResultControl.TitleLose.gameObject, 0.2f, 0.0f);

			// エフェクト（勝利演出だけは こっちのみ）
			GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		
		yield return new WaitForSeconds( 0.2f);

		if( isWin == true){
			// The loop BGM is chosen from isWin alone; IsDraw plays no part here.
			GameMgr.GetIns().GetSoundMgr().PlayBGM( Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
		}else{
			GameMgr.GetIns().GetSoundMgr().PlayBGM( Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
		}
		
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_RESULT_WINDOW_APPER, false);
		
		// オブジェクトを定位置へスライドさせる
		iTween.MoveTo( battleResultControl.ClassCharObj.gameObject, iTween.Hash( "position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		// The objects slide to the positions stored in DefaultPosDict. ResultTitle starts at 0 s,
		// ClassCharObj at 0.1 s and ClassInfo at 0.3 s, and each slide lasts 0.5 s, so the last
		// ends at 0.8 s, inside the 1 s wait below.
		iTween.MoveTo( battleResultControl.ResultTitle.gameObject, iTween.Hash( "position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo( battleResultControl.ClassInfo.gameObject, iTween.Hash( "position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		
		yield return new WaitForSeconds( 1.0f);

		// 勝利音声
		if( isWin == true){
			PlayWinVoice();
		}

		// サフラムゲージの更新
		if( battleResultControl.AddClassExp > 0) {
			// This runs only when class exp was gained: a 0.5 s wait, ten gauge sounds 0.05 s
			// apart, then another 0.5 s, about 1.5 s in total.
			battleResultControl.SettingAddClassExpTextAnimation();
			yield return new WaitForSeconds( 0.5f);
			// ゲージ上昇演出
			for( int i = 0; i < 10; ++i) {
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_RESULT_GAUGEUP, false);
				yield return new WaitForSeconds( 0.05f);
			}
			yield return new WaitForSeconds( 0.5f);
		}
		
		// 紅天陣
		bool _isFinishBattlePass = false;
		// The gauge reports completion through the callback, which sets the local flag; until the
		// callback is called, the coroutine stays in this loop.
		battleResultControl.SetBattlePassGauge( () => _isFinishBattlePass = true);
		while( _isFinishBattlePass == false) {
			yield return null;
		}

		// 終了後報酬受け取り確認UI
		if(Wizard.Data.RedEtherCampaignResultData != null) {
			// レッドエーテルキャンペーン
			bool isFinishRedEther = false;
			// The panel is created under the result controller's object and signals completion
			// through the callback; after that, the campaign reward list is shown and awaited.
			Wizard.RedEtherCampaignPanel.Create(
				battleResultControl.gameObject,
				Wizard.Data.RedEtherCampaignResultData,
				battleResultControl,
				() => isFinishRedEther = true
			);
			while( isFinishRedEther == false) {
				yield return null;
			}
			// 報酬
			yield return ShowRewardDialog(Wizard.Data.RedEtherCampaignResultData.RewardList);
		}
		
		// NEXT ボタンを表示.
		battleResultControl.GreySpriteBGVisible = false;
		// The closing order is: grey background off, NEXT shown, achievement log prepared, then
		// FinishResult as the last step.
		nextSceneSelector.Show();
		
		// 実績ログ準備完了.
		battleResultControl.PrepareAchievementLog();

		// 完了
		battleResultControl.FinishResult();
	}
}
