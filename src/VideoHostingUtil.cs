/*
 * Keeps the video recording and publishing settings and helpers in one static place. The option
 * flags and the two mode switches are stored in PlayerPrefs under keys that start with a shared
 * prefix. The current HUD scene and the results of the last automatic pause or stop are kept in
 * static fields. Whenever the implementation held here reports recording or publishing, ids and
 * opponent names are masked and privacy notices are shown before sensitive screens. Every notice
 * dialog is built by one shared helper.
 */
using System;
using UnityEngine;
using Wizard;

/// <summary>
/// Settings and helpers of video recording and live publishing: the option flags kept in
/// PlayerPrefs, the record/publish modes, the HUD scene, the privacy masking of names and ids
/// while a video is made, and the notice dialogs. This platform has no recording service
/// (VideoHostingImplNull), so recording and publishing never start; the settings still work.
/// </summary>
public static class VideoHostingUtil
{
	public enum Option
	{
		IsRecording,
		IsPublishing,
		AutoStopRecording,
		AutoPausePublishing,
		RecordPauseInMenu,
		UseRecordingFaceCamera,
		UseRecordingMicrophone,
		EnemyNameDisplay,
		NicoNicoNotificationAgreement,
	}

	public enum HUDScene
	{
		None,
		Title,
		Home,
		Battle,
		BattleResult,
		RoomMatchRobby,
	}

	/// <summary>
	/// Every stored key starts with this prefix. The two mode keys sit beside the Option keys,
	/// which use the member name after it.
	/// </summary>
	private const string PREF_PREFIX = "VideoHosting.";
	private const string PREF_RECORD_MODE = PREF_PREFIX + "RecordMode";
	private const string PREF_PUBLISH_MODE = PREF_PREFIX + "PublishMode";
	private const string HIDDEN_MARK = "*";
	/// <summary>
	/// These default window positions are only handed out by the getters below and are never stored
	/// here.
	/// </summary>
	private const int FACE_CAMERA_WINDOW_X_DEFAULT = 480;
	private const int FACE_CAMERA_WINDOW_Y_DEFAULT = 240;

	/// <summary>
	/// This instance is separate from VideoHostingManager's, and all recording and publishing state
	/// in this class comes from it alone.
	/// </summary>
	private static readonly VideoHostingImplBase _impl = new VideoHostingImplNull();
	private static HUDScene _hudScene = HUDScene.None;
	private static bool _isAutoPausePublishing;
	private static bool _isAutoPauseRecording;
	private static bool _isAutoStopRecording;

	/// <summary>
	/// The key is the prefix plus the enum member's name, so Option.EnemyNameDisplay reads
	/// "VideoHosting.EnemyNameDisplay". A missing key reads as false, and renaming a member leaves
	/// its old value behind under the former key.
	/// </summary>
	public static bool GetOptionFlagFromPlayerPrefs(Option option)
	{
		return PlayerPrefs.GetInt(PREF_PREFIX + option, 0) != 0;
	}

	public static void SetOptionFlagFromPlayerPrefs(Option option, bool flag)
	{
		PlayerPrefs.SetInt(PREF_PREFIX + option, flag ? 1 : 0);
	}

	public static bool GetRecordModeEnable()
	{
		return PlayerPrefs.GetInt(PREF_RECORD_MODE, 0) != 0;
	}

	public static void SetRecordModeEnable(bool isEnable)
	{
		PlayerPrefs.SetInt(PREF_RECORD_MODE, isEnable ? 1 : 0);
	}

	public static bool GetPublishModeEnable()
	{
		return PlayerPrefs.GetInt(PREF_PUBLISH_MODE, 0) != 0;
	}

	public static void SetPublishModeEnable(bool isEnable)
	{
		PlayerPrefs.SetInt(PREF_PUBLISH_MODE, isEnable ? 1 : 0);
	}

	public static HUDScene GetHUDScene()
	{
		return _hudScene;
	}

	public static void SetHUDScene(HUDScene scene)
	{
		_hudScene = scene;
	}

	//! その場面で録画のアップロードができるか (not during a battle).
	public static bool CheckHUDSceneUploadEnable(HUDScene scene)
	{
		// Only the battle scene forbids an upload; None and every other scene allow it.
		return scene != HUDScene.Battle;
	}

	/// <summary>
	/// Pauses publishing when a scene that must not be shown starts (isPause) and resumes it
	/// after; remembered so the title can tell the player.
	/// </summary>
	public static void AutoPausePublishing(bool isPause)
	{
		// The flag is true only when isPause is set and the service answered that it is publishing
		// at the time of this call.
		_isAutoPausePublishing = isPause && _impl.IsPublishing();
		if (_isAutoPausePublishing)
		{
			_impl.PausePublishing(true);
		}
	}

	public static void AutoPauseRecording(bool isPause)
	{
		// Unlike publishing, the pause call is passed on in both directions. The flag is true only
		// if recording was running when the pause was asked for.
		_isAutoPauseRecording = isPause && _impl.IsRecording();
		_impl.PauseRecording(isPause);
	}

	public static void AutoStopRecording(bool isStop)
	{
		// A stop is issued only while recording, and the flag tells later screens whether a stop
		// actually happened.
		_isAutoStopRecording = isStop && _impl.IsRecording();
		if (_isAutoStopRecording)
		{
			_impl.StopRecording();
		}
	}

	public static bool IsAutoPausePublishing()
	{
		return _isAutoPausePublishing;
	}

	public static bool IsAutoPauseRecording()
	{
		return _isAutoPauseRecording;
	}

	public static bool IsAutoStopRecording()
	{
		return _isAutoStopRecording;
	}

	private static bool IsMaskingPrivacy()
	{
		// Masking is on whenever the service reports publishing or recording, and every hiding
		// helper and privacy notice depends on this.
		return _impl.IsPublishing() || _impl.IsRecording();
	}

	//! 配信・録画中はIDを伏せる.
	public static string GetUserIDHidden(string id)
	{
		if (!IsMaskingPrivacy() || string.IsNullOrEmpty(id))
		{
			return id;
		}
		// Only digits become the mark, so "ab12-3" becomes "ab**-*". Null or empty ids are
		// returned unchanged.
		char[] chars = id.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (char.IsDigit(chars[i]))
			{
				chars[i] = HIDDEN_MARK[0];
			}
		}
		return new string(chars);
	}

	//! 配信・録画中は相手の名前を伏せる (unless the player allows it).
	public static string GetUserNameHidden(string name)
	{
		// The EnemyNameDisplay option turns name masking off.
		if (!IsMaskingPrivacy() || GetOptionFlagFromPlayerPrefs(Option.EnemyNameDisplay) || string.IsNullOrEmpty(name))
		{
			return name;
		}
		// Every character is replaced and the length is kept, so "abcde" becomes "*****".
		return new string(HIDDEN_MARK[0], name.Length);
	}

	//! 録画・配信モードのときHUDを出す.
	public static void CheckAndCreateHUD(HUDScene scene)
	{
		// The scene is recorded before the HUD lookup, so it is set even when no HUD exists.
		SetHUDScene(scene);
		VideoHostingHUD hud = UIManager.GetInstance().GetVideoHostingHUD();
		if (hud == null)
		{
			return;
		}
		// The HUD shows only with a supported service and at least one mode on. When both modes
		// are on, publish mode decides the HUD mode.
		bool isShow = _impl.IsSupported() && (GetRecordModeEnable() || GetPublishModeEnable());
		hud.gameObject.SetActive(isShow);
		if (isShow)
		{
			hud.Init(GetPublishModeEnable() ? VideoHostingHUD.HUDMode.Publishing : VideoHostingHUD.HUDMode.Recording);
		}
	}

	//! 顔カメラ調整ボタンの有効状態.
	public static void FaceCameraAdjustSwitch()
	{
		VideoHostingHUD hud = UIManager.GetInstance().GetVideoHostingHUD();
		if (hud != null)
		{
			// The adjust button is enabled only in record mode with the face camera option set.
			hud.SetFaceCameraAdjustSwitchEnable(GetRecordModeEnable() && GetOptionFlagFromPlayerPrefs(Option.UseRecordingFaceCamera));
		}
	}

	public static int GetFaceCameraWindowXDefault()
	{
		return FACE_CAMERA_WINDOW_X_DEFAULT;
	}

	public static int GetFaceCameraWindowYDefault()
	{
		return FACE_CAMERA_WINDOW_Y_DEFAULT;
	}

	public static string GetVideoHostingSettingTitle()
	{
		return Data.SystemText.Get("VideoHosting_Setting_Title");
	}

	//! 録画をアップロードし、その間は音を消す (nothing to upload without a recording).
	public static void UploadRecordingAndSoundMute()
	{
		// Stops the recording when one is running; otherwise nothing happens.
		if (_impl.IsRecording())
		{
			_impl.StopRecording();
		}
	}

	/// <summary>
	/// Before the achievements screen: while a video is made the player is told first.
	/// </summary>
	public static void CheckVideoHostingAndShowAchievement(Action onShow)
	{
		// While masking is on, onShow waits until the notice is closed; otherwise it runs at once.
		if (IsMaskingPrivacy())
		{
			CreateNotice("VideoHosting_Privacy_Achievement", onShow);
		}
		else
		{
			onShow.Call();
		}
	}

	private static DialogBase CreateNotice(string textId, Action onClose)
	{
		// This is the shared shape of the one-button notices: a small dialog, the setting title,
		// text looked up by id, and onClose as its close action.
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetTitleLabel(GetVideoHostingSettingTitle());
		dialog.SetText(Data.SystemText.Get(textId));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.OnClose = onClose;
		return dialog;
	}

	public static void CreateDialogNotSupported()
	{
		CreateNotice("VideoHosting_NotSupported", null);
	}

	public static void CreateDialogPrivacyAccount()
	{
		CreateNotice("VideoHosting_Privacy_Account", null);
	}

	public static void CreateDialogPrivacyAutoPausePublishingTitle(Action onClose)
	{
		CreateNotice("VideoHosting_AutoPausePublishing", onClose);
	}

	public static void CreateDialogPrivacyAutoStopRecordingTitle(Action onClose)
	{
		CreateNotice("VideoHosting_AutoStopRecording", onClose);
	}

	//! 課金画面に入る前の注意 (then onOpen).
	public static void CreateDialogPrivacyBuyCrystalEnter(Action onOpen)
	{
		// The same pattern as the achievements check: the purchase screen opens after the notice
		// while masking is on, and directly otherwise.
		if (IsMaskingPrivacy())
		{
			CreateNotice("VideoHosting_Privacy_BuyCrystal", onOpen);
		}
		else
		{
			onOpen.Call();
		}
	}

	public static void CreateDialogPrivacyBuyCrystalExit()
	{
		if (IsMaskingPrivacy())
		{
			CreateNotice("VideoHosting_Privacy_BuyCrystalExit", null);
		}
	}

	//! 録画停止の確認 (isUploadEnable: the recording may be uploaded here).
	public static void CreateDialogStopRecording(bool isUploadEnable)
	{
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetTitleLabel(GetVideoHostingSettingTitle());
		dialog.SetText(Data.SystemText.Get(isUploadEnable ? "VideoHosting_StopRecording_Upload" : "VideoHosting_StopRecording"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		// Only the blue button stops recording and clears the stored IsRecording option; cancel
		// leaves both unchanged.
		dialog.onPushButton1 = () =>
		{
			_impl.StopRecording();
			SetOptionFlagFromPlayerPrefs(Option.IsRecording, false);
		};
	}

	//! 録画・配信の設定画面 (not supported here: the notice).
	public static void CreateVideoHostingSetting()
	{
		// An unsupported service gets the not-supported notice.
		if (!_impl.IsSupported())
		{
			CreateDialogNotSupported();
		}
	}
}
