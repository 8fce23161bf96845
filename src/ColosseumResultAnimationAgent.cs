/*
 * Runs the colosseum result screen. The handler creates a bare GameObject, attaches the agent and
 * hands it the battle camera; Destroy removes that object and the agent with it. The agent's
 * coroutine uses the same title, effect and sound timing as the arena result, but it loads the
 * lottery image first and has no winner reward or drop steps. It shows the reward and lottery
 * dialogs only when the match is not a draw, before the title fades, and may play a match title
 * before the battle pass gauge.
 */
using System.Collections;
using UnityEngine;
using Wizard;

//! コロシアムの結果表示.
public class ColosseumResultAnimationHandler : IResultAnimationHandler
{
	/// <summary>
	/// The host object is owned by this handler, and destroying it also removes the agent component
	/// attached to it.
	/// </summary>
	private readonly GameObject m_resultAnimationAgentObj;
	private readonly ColosseumResultAnimationAgent m_resultAnimationAgentIns;
	public ResultAnimationAgent m_resultAnimationAgent { get { return m_resultAnimationAgentIns; } }

	public ColosseumResultAnimationHandler(BattleCamera battleCamera)
	{
		m_resultAnimationAgentObj = new GameObject();
		m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<ColosseumResultAnimationAgent>();
		// GetComponent on the agent returns the agent added just above, the only one on the new
		// object, and gives it the camera whose cut-in camera RunUI hides.
		m_resultAnimationAgentIns.GetComponent<ColosseumResultAnimationAgent>().SetBattleCamera(battleCamera);
	}

	public void Destroy() {
		// Object.Destroy takes effect at the end of the current frame and removes the host object
		// together with the agent.
		Object.Destroy(m_resultAnimationAgentObj);
	}
}

/// <summary>
/// CLASS_CHAR_DELAY_SEC serves both as the first pause after the main panel appears and as the
/// ClassCharObj slide delay, so changing it shifts both. GAUGE_WAIT_SEC is the pause before and
/// after the gauge sounds.
/// </summary>
public class ColosseumResultAnimationAgent : ResultAnimationAgent
{
	//! オブジェクトの表示移動時間.
	private const float OBJECT_APPEAR_MOVE_SEC = 0.5f;
	//! クラスキャラオブジェクトの表示開始ディレイ.
	private const float CLASS_CHAR_DELAY_SEC = 0.1f;
	//! クラス情報オブジェクトの表示開始ディレイ.
	private const float CLASS_INFO_DELAY_SEC = 0.3f;
	//! タイトルオブジェクトの表示開始ディレイ.
	private const float RESULT_TITLE_DELAY_SEC = 0f;

	//! ゲージ演出待機時間.
	private const float GAUGE_WAIT_SEC = 0.5f;

	public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		// Hides the cut-in camera of the battle camera passed in by the handler.
		m_BattleCamera.m_CutInCamera.gameObject.SetActive( false);

		// 宝くじ画像の読み込み
		if( battleResultControl.ResultReporter.LotteryData.IsEnable) {
			// The lottery image is loaded and awaited before any result UI appears, under the same
			// IsEnable check as the lottery dialog later on.
			yield return LoadLotteryImage( battleResultControl.ResultReporter.LotteryData);
		}

		// 引き分け時の表示対応
		if( battleResultControl.IsDraw == true){
			// タイトル選択
			battleResultControl.TitleWin.gameObject.SetActive( false);
			battleResultControl.TitleLose.gameObject.SetActive( false);
			// Each branch leaves exactly one title active, with start scale 10 and alpha 0. A draw
			// is checked before isWin everywhere, so it overrides the win flag for titles, effects
			// and sounds.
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
		
		// This wait uses CLASS_CHAR_DELAY_SEC, so the 0.1 s pause follows that constant.
		yield return new WaitForSeconds( CLASS_CHAR_DELAY_SEC);

		// 結果タイトルを表示.
		if( battleResultControl.IsDraw == true){
			// 引分け表示.
			TweenAlpha.Begin( battleResultControl.TitleDraw.gameObject, 0.2f, 1.0f);
			// The title shrinks from 10 to 1 with easeInQuad while fading in, both over 0.2 s.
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
		
		yield return new WaitForSeconds( 0.2f);
		
		// 演出BG表示
		TweenAlpha.Begin ( battleResultControl.ArcaneIn.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin ( battleResultControl.ArcaneOut.gameObject, 0.5f, 1.0f);
		
		// ArcaneIn and ArcaneOut reach unit scale over 2 s, the length of the hold below.
		iTween.ScaleTo( battleResultControl.ArcaneIn.gameObject, iTween.Hash( "scale", Vector3.one, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo( battleResultControl.ArcaneOut.gameObject, iTween.Hash( "scale", Vector3.one, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

		//　タイトル文字演出
		if( battleResultControl.IsDraw == true){
			GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero);
			
			// Snapping to 1 gives the linear growth to 1.1 over 2 s a fixed start.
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
			// This is not awaited; the special result info runs alongside the 2 s hold.
			StartCoroutine( battleResultControl.ShowSpecialResultInfo());
		}
		
		yield return new WaitForSeconds( 2.0f);

		// 表示開始
		// -------------------

		// タイトルを非表示
		if( battleResultControl.IsDraw == true){
			// A draw only fades its title and starts the draw back effect, so the reward dialog
			// and lottery are skipped.
			TweenAlpha.Begin( battleResultControl.TitleDraw.gameObject, 0.2f, 0.0f);

			// エフェクト（勝利演出だけは こっちのみ）
			GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else{
			// 勝利
			/*!
				@note　ドロー時は、ランク上昇を表示しないため、報酬演出処理を止める
			*/
			if( ShowRewardDialog( battleResultControl, false, false, false) == true) {
				// When ShowRewardDialog returns true, IsRewardWait is polled each frame, and the
				// titles stay up until the dialog finishes.
				while( battleResultControl.IsRewardWait == true){
					yield return null;
				}
			}

			// 宝くじ
			if(battleResultControl.ResultReporter.LotteryData.IsEnable) {
				// The lottery dialog is awaited before the title fades, so it always follows the
				// reward dialog.
				yield return CreateLotteryDialog( battleResultControl.ResultReporter.LotteryData);
			}

			// 勝負の内容を表示
			if( isWin == true){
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
		}
		
		// The 0.2 s matches the title fade-out.
		yield return new WaitForSeconds( 0.2f);

		if( isWin == true){
			// The BGM depends only on isWin.
			GameMgr.GetIns().GetSoundMgr().PlayBGM( Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
		}
		else{
			GameMgr.GetIns().GetSoundMgr().PlayBGM( Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
		}
		
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_RESULT_WINDOW_APPER, false);
		
		// The slides start at 0 s for ResultTitle, 0.1 s for ClassCharObj and 0.3 s for ClassInfo.
		// Each lasts 0.5 s, so the last ends at 0.8 s, within the 1 s wait.
		iTween.MoveTo( battleResultControl.ClassCharObj.gameObject,	iTween.Hash( "position", battleResultControl.DefaultPosDict["ClassCharObj"],
																				"time",		0.5f,
																				"delay",	CLASS_CHAR_DELAY_SEC,		// ※Scene_HandCraftシーンと一定してもらう
																				"islocal",	true,
																				"easetype",	iTween.EaseType.easeOutExpo));
		iTween.MoveTo( battleResultControl.ResultTitle.gameObject,	iTween.Hash( "position", battleResultControl.DefaultPosDict["ResultTitle"],
																				"time",		0.5f,
																				"delay",	RESULT_TITLE_DELAY_SEC,		// ※Scene_HandCraftシーンと一定してもらう
																				"islocal",	true,
																				"easetype",	iTween.EaseType.easeOutExpo));
		iTween.MoveTo( battleResultControl.ClassInfo.gameObject,	iTween.Hash( "position", battleResultControl.DefaultPosDict["ClassInfo"],
																				"time",		0.5f,
																				"delay",	CLASS_INFO_DELAY_SEC,		// ※Scene_HandCraftシーンと一定してもらう
																				"islocal",	true,
																				"easetype",	iTween.EaseType.easeOutExpo));

		yield return new WaitForSeconds( 1.0f);
		
		// 勝利音声
		if( isWin == true){
			PlayWinVoice();
		}
		
		// サフラムゲージの更新
		if( battleResultControl.AddClassExp > 0) {
			battleResultControl.SettingAddClassExpTextAnimation();
			yield return new WaitForSeconds( GAUGE_WAIT_SEC);
			// Ten gauge sounds 0.05 s apart are awaited as a nested coroutine between two
			// GAUGE_WAIT_SEC pauses, 1.5 s in total.
			yield return PlayGaugeUpSe();
			yield return new WaitForSeconds( GAUGE_WAIT_SEC);
		}

		// UI
		// -------------------
		// 昇格演出
		ArenaColosseum arenaColosseum = Data.ArenaData.ColosseumData;
		// With ResultEffect None, the match title step is skipped. GroupA and Final pick their own
		// sprites, and every other value falls back to the third sprite.
		if( arenaColosseum.ResultEffect != ArenaColosseum.eResultEffect.None)
		{
			if( arenaColosseum.ResultEffect == ArenaColosseum.eResultEffect.GroupA)
			{
				battleResultControl.TitleMatch.spriteName = "colosseum_battle_title_01";
			}
			else if( arenaColosseum.ResultEffect == ArenaColosseum.eResultEffect.Final)
			{
				battleResultControl.TitleMatch.spriteName = "colosseum_battle_title_02";
			}
			else
			{
				battleResultControl.TitleMatch.spriteName = "colosseum_battle_title_03";
			}

			// RunMatch runs on its own; the fixed 3 s wait, not the coroutine's end, decides when
			// the sequence moves on.
			StartCoroutine( battleResultControl.RunMatch());
			yield return new WaitForSeconds( 3.0f);
		}

		// 紅天陣
		bool isFinishBattlePass = false;
		// The battle pass gauge signals completion through the callback; the loop checks the flag
		// once per frame and does not advance until the callback fires.
		battleResultControl.SetBattlePassGauge( () => isFinishBattlePass = true);
		while( isFinishBattlePass == false) {
			yield return null;
		}
		if(Data.RedEtherCampaignResultData != null) {
			// レッドエーテルキャンペーン
			bool isFinishRedEther = false;
			// Like the gauge, the red ether panel is awaited through its callback, and then its
			// reward list dialog is awaited.
			RedEtherCampaignPanel.Create(
				battleResultControl.gameObject,
				Data.RedEtherCampaignResultData,
				battleResultControl,
				() => isFinishRedEther = true
			);
			while( isFinishRedEther == false) {
				yield return null;
			}
			// 報酬
			yield return ShowRewardDialog(Data.RedEtherCampaignResultData.RewardList);
		}

		// NEXT ボタンを表示.
		nextSceneSelector.Show();

		// 実績ログ準備完了.
		battleResultControl.PrepareAchievementLog();
		
		// 完了
		battleResultControl.FinishResult();
		// Unlike the arena flow, the grey background is turned off after FinishResult rather than
		// before NEXT is shown.
		battleResultControl.GreySpriteBGVisible = false;
		// -------------------
	}

	//! ゲージ上昇音演出を再生.
	private IEnumerator PlayGaugeUpSe() {
		// SoundMgr is fetched once; ten plays 0.05 s apart take about 0.5 s.
		SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
		for( int i = 0; i < 10; ++i) {
			soundMgr.PlaySe( Se.TYPE.SYS_RESULT_GAUGEUP, false);
			yield return new WaitForSeconds( 0.05f);
		}
	}
}
