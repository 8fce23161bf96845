/*
 * Plays sound effects by enum type or by raw cue name through the shared audio manager, choosing
 * the cue sheet for a type from which MIN/MAX bracket of the TYPE enum contains it. Load registers
 * a cue name per type; Play, PlayLoop, SetAisac(TYPE) and Stop(TYPE) look that name up, and only
 * the Play and loop methods catch and log failures. Two time-and-name records suppress a repeat of
 * the same effect within 180 ms: one for summon landing, one for names containing "btl" or "smn".
 * The constructor also adds two CriAtomSource components to a shared game object and applies the
 * saved SE volume and mute.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CriWare;

public class Se
{
	/// <summary>
    /// SE種別
    /// </summary>
    public enum TYPE
    {
        NONE = 0,

        MAX,

        BREAKCARD,

		SYS_CARD_SCROLL,
		SYS_COMMON_BUTTON,
		SYS_COMMON_CANCEL,
		SYS_COMMON_DECIDE,
		SYS_TITLE_START,
		SYS_BTN_DECIDE,
		SYS_BTN_DECIDE_TRANS,
		SYS_BTN_CANCEL,
		SYS_BTN_CANCEL_TRANS,
		SYS_SWITCH_MENU,
		SYS_MENU_CARD,
		SYS_SWITCH_MENU_CARD,
		SYS_TOGGLE_ON,
		SYS_TOGGLE_OFF,
		SYS_SLIDE_BTN,
		SYS_CARD_INFO,
		SYS_MYPAGE_EVOLVE,
		SYS_DRAG_CARD,
		SYS_DECK_CARD_MOVE_IN,
		SYS_DECK_CARD_MOVE_OUT,
		SYS_USE_RED_ETHER,
		SYS_GET_RED_ETHER,
		SYS_CARDLIST_REVERSE,
		SYS_DECK_IN,
		SYS_DECK_OUT,
		SYS_GIFT_ALL,
		SYS_DIALOG_OPEN,
		SYS_DL_CARD_APPEAR,
		SYS_CARD_INFO_SMALL,
		SYS_CARD_INFO_CANCEL,

		SYS_FEED_TEXT,
		SYS_SCROLL,
		SYS_BAR_SLIDE,
		SYS_CARD_TOUCH,
		SYS_CARD_MOVE_SINGLE_1,
		SYS_CARD_MOVE_SINGLE_2,
		SYS_CARD_MOVE_SINGLE_3,
		SYS_2PICK_SELECT,
		SYS_2PICK_BOX_OPEN,
		SYS_WINDOW_MOVE,
		SYS_ROOM_IN,
		SYS_ROOM_OUT,
		SYS_LOTTERY_BOX_TOUCH,
		SYS_BOX_OPEN_SP,

		// バトル
		SE_BATTLE_MIN,
		BATTLE_START_VS,					// バトル開始VSウィンドウ
		BATTLE_START_VS_ST2,				// バトル開始VSウィンドウ (コロシアム版 演出変更途中)
		DRAW,								// カードドロー時
		DRAW_CARD_OPEN_LG,					// ドローしたカードが LEGENDパックだったとき
		DRAW_CARD_OPEN,						// ドローしたカードが LEGENDパック以外のだったとき
		MULLIGAN_SELECT_REPLACE_CARD,		// 引き直しカード選択
		MULLIGAN_CANCEL_REPLACE_CARD,		// 引き直し選択キャンセル
		MULLIGAN_DECIDE,					// 引き直し決定ボタン
		MULLIGAN_CARD_RETURN,				// 元の手腕に戻すときの申し訳程度のSE
		SET_CARD_TO_HAND,					// 手札に戻る効果音
		SYS_BREAK_CHARACTER,				// バトル中にキャラカードが退場するとき
		SYS_TURN_END,						// 自分のターン終了（ターン終了ボタン押下時）
		SYS_TURN_END_CONFIRM,				// バトル戦略確認画面のターン終了ボタン押下時
		SYS_BATTLE_EVOLVE,					// 光源器進化　アクション進化時の効果音
		SYS_BATTLE_EVOLVE_DRAG,				// 光源器進化時　ドラッグの効果音
		SYS_BATTLE_EVOLVE_CUTIN,			// 光源器進化時 進化カットイン時の効果音
		SYS_BATTLE_EVOLVE_SKILL,			// スキル進化
		SYS_SPELL_CAST,						// 魔法カード発動時の効果音
		SYS_SUMMON_FALL,					// キャラカード降臨時の効果音
		SYS_SUMMON_CARD_DROP,				// 降臨時のフィールドドロップ
		SYS_CAMERA_ZOOM_OUT,				// 戦場カメラズームアウト
		SYS_ACTUVATE_TURNEND_BUTTON,		// ターン終了ボタン活性状態
		SYS_YOURTURN,						// ユアターンウィンドウ
		SYS_SUMMON_LANDING,					// 降臨着弾SE
		SYS_ENEMY_CARD_OPEN,				// エネミーのカードオープン
		SYS_ENEMY_SET_CARD_TO_HAND,			// エネミーのカードが手札に戻る効果音
		SYS_ARROW_DRAG,						// ドラッグ中矢印音
		SYS_ARROW_SELECT,					// ドラッグ矢印選択時
        SYS_DRAG_SLIDE,         // ドラッグIn中の戦場スライド

		// リザルト
		SYS_RESULT_GAUGEUP,					// リザルトゲージアップSE
		SYS_RESULT_LEVELUP,					// リザルトプレイヤーレベルアップSE
		SYS_RESULT_RANKUP,					// リザルトテーマランクアップSE
		SYS_RESULT_WINDOW_APPER,			// 「結果報酬」タイトルウィンドウ出現SE
		SYS_RESULT_YOUWIN,					// 「YOU WIN」タイトルウィンドウ出現SE
		SYS_RESULT_YOULOSE,					// 「YOU LOSE」タイトルウィンドウ出現SE
		SYS_RESULT_PUZZLE_RESET,			// 「解読チャレンジ」リセット時のSE

		SYS_RANK_UP_MACH_BEGIN,             // ホームランド昇格マッチ 受注SE 「ルール確認」ウィンドウ表示
		SYS_RANK_UP_MACH_WINDOW_MOVE,       // ホームランド昇格マッチ 受注SE 「YOUWIN」ウィンドウ移動
		SYS_RANK_UP_MACH_WIN,               // ホームランド昇格マッチ リザルトSE 「おめでとう」ウィンドウ移動
		SYS_RANK_UP_MACH_SUCCESS,           // ホームランド昇格マッチ リザルトSE 「陶オメでとう」ボタン押下
		SYS_RANK_UP_MACH_LOSE,              // ホームランド昇格マッチ リザルトSE 「残念でした」ウィンドウ移動
		SYS_RANK_UP_MACH_FAILED,            // ホームランド昇格マッチ リザルトSE 「リトライ」ボタン押下
		SYS_RANK_UP_MACH_RANK_DOWN,         // ホームランド昇格マッチ リザルトSE 「残念でした」 ボタン押下
        SYS_RANK_UP_MACH_SUCCES_2,          // ホームランド昇格マッチ リザルトSE 「おめでとう」ボタン押下

		SYS_BOSS_RUSH_RESULT_APPEAR,			// ボスラッシュリザルトのウィンドウ出現時SE
		SYS_BOSS_RUSH_RESULT_CLEAR,			// ボスラッシュリザルトの「撃破」出現時SE
		SYS_BOSS_RUSH_RESULT_MOVE,			// ボスラッシュリザルトの「撃破」フェードアウト時SE

		SYS_OPEN_SEQUENCE_CARD,				// 置きカードオープンSE

		// バトルスキルSE
		SYS_CMN_CARD_DRAW_4,
		SYS_CMN_CARD_SELECT_3,
		SYS_CMN_CARD_RETURN_1,

		SYS_ATTACK_ICON_1,
		SYS_ATTACK_ICON_2,
		SYS_ATTACK_ICON_3,

		SYS_HAND_MOVE_CENTER,
		SYS_HAND_MOVE_RIGHT,

		SYS_BREAK_LEADER,
		SYS_BREAK_LEADER_ST1,
		SYS_BREAK_LEADER_ST2,

		SYS_APPEAR_MANA,
		SYS_APPEAR_LEADER,
		SYS_CMN_CLASS_DECKOUT_1,

		// リプレイ
		SYS_REPLAY_TURN_SKIPPING,
		SE_SYS_WIN_REWARD_BOX_SMALL,//「報酬」小宝箱
		SE_SYS_WIN_REWARD_BOX_BIG,//「報酬」大宝箱
		SYS_CMN_UI_EP_6,

		SYS_HBP_BUTTON, // HBP拡大＆縮小
		SYS_HBP_UP,     // HBPゲージUP時

		SE_SYS_UPGRADE_TREASURE_BOX_01,//「レジェンド確定大宝箱」落下
		SE_SYS_UPGRADE_TREASURE_BOX_02,//「レジェンド確定大宝箱」シーン移行
		SE_SYS_UPGRADE_TREASURE_BOX_03,//「レジェンド確定大宝箱」右から左に出す
		SE_SYS_UPGRADE_TREASURE_BOX_04,//「レジェンド確定大宝箱」左から右

		/// <summary>
		/// Adding or moving a value between a MIN/MAX pair changes which cue sheet it plays from,
		/// because the ranges are compared by integer value.
		/// </summary>
		SE_BATTLE_MAX,

		SE_BATTLE_JINGLE_MIN,

		SYS_JINGLE_WIN,
		SYS_JINGLE_LOSE,

		SE_BATTLE_JINGLE_MAX,


		// ガチャ
		SE_GACHA_MIN,
		SYS_GACHA_LEGEND,
		SYS_GACHA_EPIC,
		SYS_GACHA_RARE,
		SYS_GACHA_COMMON,
		SYS_GACHA_OPEN,
		SYS_GACHA_APPEAR,
		SYS_GACHA_MOVE,
		SYS_GACHA_CHOICE,
		SYS_GACHA_BACK,
		SYS_GACHA_RARE_LOOP,
		SYS_GACHA_EPIC_LOOP,
		SYS_GACHA_LEGEND_LOOP,
		SYS_GACHA_CARD_OUT,
		SYS_GACHA_CARD_IN,
		SE_GACHA_MAX,

		// ストーリー
		SE_PROLOGUE_MIN,
		SYS_PROLOGUE_CHAR_APPEAR,
		SYS_PROLOGUE_CHAR_APPEAR_EFFECT,
		SYS_PROLOGUE_CHAR_LEAVE,
		SE_PROLOGUE_MAX,


		// マップ
		SE_MAP_MIN,

		SYS_MAP_CLEAR,
		SYS_MAP_CAMERA_MOVE,
		SYS_MAP_NEW_AREA_RELEASE,
		SYS_MAP_CUTIN_TEXT,
		SE_MAP_TREE_EFFECT,

		SE_MAP_SECTION9_CHAPTER1,
		SE_MAP_SECTION9_CHAPTER2,
		SE_MAP_SECTION9_CHANGE_CHAPTER,

		SE_MAP_BACKGROUND_CHANGE_FIRST_CLEAR_604,
		SE_MAP_BACKGROUND_CHANGE_604,

		SE_MAP_BACKGROUND_CHANGE_FIRST_CLEAR_614,

		SE_MAP_CHAPTER_SELECT_FOCUS_CHANGE,

		SE_MAP_CHAPTER_SELECT_CLEAR,
		SE_MAP_CHAPTER_SELECT_CHAPTER_RELEASE,
		SE_MAP_CHAPTER_SELECT_LOCKED_CHAPTER_RELEASE,
		SE_MAP_CHAPTER_SELECT_UNLOCK,

		SE_MAP_SECTION20_CHANGE_CHAPTER1,

		SE_MAP_MAX,
		

		SE_LOGIN_BONUS_MIN,
		LOGIN_BONUS_STAMP_1,
		LOGIN_BONUS_STAMP_2,
		LOGIN_BONUS_STAMP_NEXT,
		SE_LOGIN_BONUS_MAX,

		/// <summary>
		/// Values from here on fall outside every bracket and therefore play from the preinstall
		/// sheet.
		/// </summary>
		SYS_SHORT_TAP,
		SYS_SHORT_BACK,
		UI_TITLE_OPEN,
		UI_TITLE_CLOSE,
		SERIES_END,
		SERIES_END_QUIT,
		SERIES_END_RECORD,

		SYS_WISH_ON,
		SYS_WISH_OFF,
		SYS_ARENA_MENU_OPEN,
		SYS_ARENA_MENU_CLOSE,
		SYS_ONOFF_ON,
		SYS_ONOFF_OFF,
		ARENA_NAMECHANGE_CHECK_ON,
		ARENA_NAMECHANGE_CHECK_OFF,
		SYS_ROOM_FRIEND_WATCH_ON,
		SYS_ROOM_FRIEND_WATCH_OFF,
		SYS_2_2_1_BUTTON_TOGGLE_ON,
		SYS_2_2_1_BUTTON_TOGGLE_OFF,
		CHARA_PAN_READY,
		CHARA_PAN_STOP,
		SYS_USE_SMALLRESOURCE,
		SYS_UNUSE_SMALLRESOURCE,
		LOGIN_BONUS_EFFECT_LARGE,
		LOGIN_BONUS_EFFECT_NORMAL,
		WIN001,
		LOGIN001,

		SYS_TARGET_MOVE,
		SYS_SCREEN_SHAKE,
		SYS_SKILL_POP,
		SYS_SKILL_CLOSE,
		SE_MAP_CHAPTER_SELECT_CLEAR_FOCUS_CHANGE_OPEN,
		SE_MAP_CHAPTER_SELECT_CLEAR_FOCUS_CHANGE_LOCK,
    }

    CriAtomSource m_SeAudioSource;
	/// <summary>
	/// Looping source with a fader; its playing status gates AisacChange.
	/// </summary>
	CriAtomSource m_SeAudioSourcLoop;

	const string CATEGORY_NAME = "SE";

	public const string CUESHEETNAME_LOGINBONUS = "se_login";

	Dictionary<TYPE, string> m_AudioData;

    float m_volume;
    bool m_isMuted;

	/// <summary>
	/// Window within which a repeat of the same effect name is dropped.
	/// </summary>
	const int BTL_SMN_SE_DUPLICATE_CHECK_MILLISECOND = 180; // ms

	/// <summary>
	/// Holds the last accepted play time and effect name; it starts with the current time and the
	/// name "NONE", so the first real effect never matches.
	/// </summary>
	public class BtlSmnSEPlayTimeAndSeName
	{
		public DateTime PlayTime { get; private set; }
		public string SeName { get; private set; }

		public BtlSmnSEPlayTimeAndSeName()
		{
			PlayTime = DateTime.Now;
			SeName = "NONE";
		}

		public void SetValue(DateTime playTime, string seName)
		{
			PlayTime = playTime;
			SeName = seName;
		}
	}

	/// <summary>
	/// Separate records, so a summon-landing repeat and a btl/smn repeat never suppress each other.
	/// </summary>
	BtlSmnSEPlayTimeAndSeName _btlSmnSEPlayTimeAndSeName;
	BtlSmnSEPlayTimeAndSeName _sysSEPlayTimeAndSeName;


	public Se()
	{
		// The DSP bus setting is attached before the sources are created.
		CriAtom.AttachDspBusSetting("DspBusSetting_0");
		m_SeAudioSource                    = GameMgr.GetIns().GetGameObjMgr().GetGameObj().AddComponent<CriAtomSource>();
		m_SeAudioSource.loop               = false;
		m_SeAudioSource.playOnStart        = false;
		m_SeAudioSource.use3dPositioning   = false;
		m_SeAudioSourcLoop                 = GameMgr.GetIns().GetGameObjMgr().GetGameObj().AddComponent<CriAtomSource>();
		m_SeAudioSourcLoop.loop            = true;
		m_SeAudioSourcLoop.playOnStart     = false;
		m_SeAudioSourcLoop.use3dPositioning= false;
		m_SeAudioSourcLoop.player.AttachFader();
		// Stops on the loop source fade out over 150 ms.
		m_SeAudioSourcLoop.player.SetFadeOutTime(150);
		m_AudioData = new Dictionary<TYPE, string>();

		_btlSmnSEPlayTimeAndSeName = new BtlSmnSEPlayTimeAndSeName();
		_sysSEPlayTimeAndSeName = new BtlSmnSEPlayTimeAndSeName();

		SetVolume(Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.SE_VOLUME));
        Mute(Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.SOUND_MUTE));
	}

	public void Load(TYPE SeType, string Path)
	{
		if(!m_AudioData.ContainsKey(SeType))
		{
			// First registration wins; loading the same type again keeps the earlier name.
			m_AudioData.Add(SeType, Path);
		}
	}

	public void UnLoad(TYPE SeType)
	{
		if(m_AudioData.ContainsKey(SeType))
		{
			m_AudioData.Remove(SeType);
		}
	}

	public void SetVolume(float Prm){
		CriAtomExCategory.SetVolume(CATEGORY_NAME, Prm);
		m_volume = Prm;
	}
	public float GetVolume(){
		return m_volume;
	}

	public void Mute(bool isMute){
		CriAtomExCategory.Mute(CATEGORY_NAME, isMute);
		m_isMuted = isMute;
	}

    public bool IsMuted()
    {
        return m_isMuted;
    }

    public void SetAisac(string cuename, string param, float num){
		Cute.Toolbox.AudioManager.SetAisac(cuename, param, num);
	}
	public void SetAisac(TYPE SeType, string param, float num){
		// Throws when the type was never loaded, and nothing here catches it.
		Cute.Toolbox.AudioManager.SetAisac(m_AudioData[SeType], param, num);
	}

	private void AddSeCueSheetPlay(TYPE SeType, bool isSeSysSummonLandingDuplicateCheck = false)
	{
		// This overload always plays non-looping.
		AddSeCueSheetPlay(SeType, isSeSysSummonLandingDuplicateCheck, false);
	}

	private void AddSeCueSheetPlay(TYPE SeType, bool isSeSysSummonLandingDuplicateCheck, bool isLoop)
	{
		bool isBreak = false;
		// Default sheet for any type outside every bracket below.
		string CueSheet = "preinstall";

		// Bounds are inclusive and the ranges do not overlap, so the first matching branch is the
		// only one; e.g. SYS_JINGLE_WIN lies between SE_BATTLE_JINGLE_MIN and SE_BATTLE_JINGLE_MAX
		// and plays from "bgm_btl_jingle".
		if (((int)SeType >= (int)TYPE.SE_BATTLE_MIN && (int)SeType <= (int)TYPE.SE_BATTLE_MAX) )
		{
			CueSheet = "se_battle";
		}else if( (int)SeType >= (int)TYPE.SE_BATTLE_JINGLE_MIN && (int)SeType <= (int)TYPE.SE_BATTLE_JINGLE_MAX )
		{
			CueSheet = "bgm_btl_jingle";
		}
		else if ((int)SeType >= (int)TYPE.SE_GACHA_MIN && (int)SeType <= (int)TYPE.SE_GACHA_MAX)
		{
			CueSheet = "se_gacha";
		}
		else if ((int)SeType >= (int)TYPE.SE_PROLOGUE_MIN && (int)SeType <= (int)TYPE.SE_PROLOGUE_MAX)
		{
			CueSheet = "se_st_prologue";
		}
		else if ((int)SeType >= (int)TYPE.SE_MAP_MIN && (int)SeType <= (int)TYPE.SE_MAP_MAX)
		{
			CueSheet = "se_st_map";
		}
		else if ((int)SeType >= (int)TYPE.SE_LOGIN_BONUS_MIN && (int)SeType <= (int)TYPE.SE_LOGIN_BONUS_MAX)
		{
			CueSheet = CUESHEETNAME_LOGINBONUS;
		}

		// Throws when the type was not loaded; Play and PlayLoop catch this and log it.
		string seName = m_AudioData[SeType];

		// The repeat check applies only when the caller asks for it and the type is
		// SYS_SUMMON_LANDING.
		if (isSeSysSummonLandingDuplicateCheck && SeType == TYPE.SYS_SUMMON_LANDING){

			DateTime playStartTime = DateTime.Now;
			// A dropped play does not refresh the record, so the window runs from the last
			// accepted play; e.g. plays at 0 ms and 100 ms drop the second, while a play at 200 ms
			// goes through and resets the time.
			if ((playStartTime - _sysSEPlayTimeAndSeName.PlayTime).TotalMilliseconds < BTL_SMN_SE_DUPLICATE_CHECK_MILLISECOND && _sysSEPlayTimeAndSeName.SeName == seName)
			{
				isBreak = true;
			}
			else
			{
				_sysSEPlayTimeAndSeName.SetValue(playStartTime, seName);
			}

		}

		if (!isBreak)
		{
			// The loop flag comes from the caller; PlayLoop passes true.
			Cute.Toolbox.AudioManager.PlaySeFromName(CueSheet, seName, isLoop, 0f, 0L);
		}
			
	}

	// SE再生
    public void Play(TYPE SeType, bool isSeSysSummonLandingDuplicateCheck)
    {
        if (SeType==TYPE.NONE)
        {
            return;
        }

        try {
            AddSeCueSheetPlay(SeType, isSeSysSummonLandingDuplicateCheck);
		}catch{
            // Failures are logged with the type name and swallowed, so callers never see an
            // exception.
            Debug.LogError("SE ERR " + SeType.ToString());
        }
    }

    public void PlayByStr(string SeStr, string AcbName, float fadeInTime, long startTime)
    {
		try
		{
			// A substring match: every name containing "btl" or "smn" shares one record, so only
			// an identical name within 180 ms is dropped, and a different name in between resets
			// it.
			if (SeStr.Contains("btl") || SeStr.Contains("smn"))
			{
				DateTime playStartTime = DateTime.Now;
				if ((playStartTime - _btlSmnSEPlayTimeAndSeName.PlayTime).TotalMilliseconds < BTL_SMN_SE_DUPLICATE_CHECK_MILLISECOND && _btlSmnSEPlayTimeAndSeName.SeName == SeStr )
				{
					return;
				}

				_btlSmnSEPlayTimeAndSeName.SetValue(playStartTime, SeStr);
			}
			
			// AcbName is passed as the cue sheet and SeStr as the cue, never looping.
			Cute.Toolbox.AudioManager.PlaySeFromName(AcbName, SeStr, false, fadeInTime, startTime);
        }catch{
            Debug.LogError("SE ERR " + SeStr);
        }
    }
	
	// SE ループ再生
	public void PlayLoop(TYPE SeType)
	{
        try {
            // Loops without any repeat check.
            AddSeCueSheetPlay(SeType, false, true);
        }catch{
            Debug.LogError("SE ERR " + SeType.ToString());
        }
	}
    // SE ループ再生(汎用通常版)
    public void PlayLoopByStr(string SeStr, float fadeInTime, long startTime)
    {
        try
        {
            // SeStr serves as both cue sheet and cue name.
            Cute.Toolbox.AudioManager.PlaySeFromName(SeStr, SeStr, true, fadeInTime, startTime);
        }
        catch{
            Debug.LogError("SE ERR " + SeStr);
        }
    }
    
    // ループ再生用AISAC変化のセット
    public void AisacChange(float aisacnum){
		// Only updates the "Speed" AISAC while the loop source reports Playing; otherwise the
		// value is discarded.
		if( m_SeAudioSourcLoop.status==CriAtomSource.Status.Playing ){
			m_SeAudioSourcLoop.SetAisacControl("Speed",aisacnum);
		}
    }

    // SE停止
    public void Stop(string cuename, float fadeOutTime)
	{
		Cute.Toolbox.AudioManager.StopSe(cuename, fadeOutTime);
	}
	public void Stop(TYPE setype, float fadetime = 0.0f)
    {
        // Throws when the type was never loaded, and nothing here catches it.
        Cute.Toolbox.AudioManager.StopSe (m_AudioData [setype], fadetime);
	}

	public void StopAll(float fadeOutTime)
	{
		Cute.Toolbox.AudioManager.StopSeAll(fadeOutTime);
	}
}
