/*
 * Lays out and wires the four buttons of a video settings dialog from the BTN_SETTING table,
 * indexed by ButtonType. Upload and watch show a centred loading indicator, then after a
 * 0.3-second coroutine delay close it, run their action and close the parent dialog. The two
 * settings buttons close the parent at once and open a settings dialog of the matching type,
 * titled with the same text key as the button. SetParent must be called before any button is
 * pressed, since every handler ends up calling Close on _parent.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// 動画設定
/// </summary>
public class VideoHostingSettingRoot : MonoBehaviour
{
	/// <summary>
	/// Seconds between a press on upload or watch and the action itself; the loading indicator is
	/// already visible during this wait.
	/// </summary>
	private const float DELAY_PLAY_SEC = 0.3f;

	/// <summary>
	/// Values double as indices into _button, _buttonLabel and BTN_SETTING, and Max is the entry
	/// count. A new button therefore needs a value before Max and a matching row in each.
	/// </summary>
	private enum ButtonType
	{
		RecordUpload,
		RecordWatch,
		RecordSetting,
		PublishSetting,

		Max
	}

	/// <summary>
	/// Both arrays must hold one entry per ButtonType in enum order, matching BTN_SETTING row by
	/// row, because Start indexes all three with the same index.
	/// </summary>
	[SerializeField] private UIButton[] _button = new UIButton[(int)ButtonType.Max];
	[SerializeField] private UILabel[] _buttonLabel = new UILabel[(int)ButtonType.Max];
	
	// ボタン設定構造体
	private struct ButtonSetting
	{
		/// <summary>
		/// One row of BTN_SETTING: whether the button is shown, its local position, and the system
		/// text key for its label. An empty key gives an empty label instead of a lookup.
		/// </summary>
		public bool _isUse;
		public Vector3 _pos;
		public string _textKey;
		public ButtonSetting(bool isUse, Vector3 pos, string textKey)
		{
			this._isUse = isUse;
			this._pos = pos;
			this._textKey = textKey;
		}
	}
	// ボタンの設定
	private static readonly ButtonSetting[] BTN_SETTING = new ButtonSetting[]
	{//	enable	XYZ位置				textKey
		new ButtonSetting(true,		new Vector3(-150,	40, 0),	"VideoHosting_0004" ),	// 録画アップロードボタン
		new ButtonSetting(true,		new Vector3(150,	40, 0),	"VideoHosting_0005" ),	// 録画視聴ボタン
		new ButtonSetting(true,		new Vector3(-150,	-40,0),	"VideoHosting_0002" ),	// 録画設定ボタン
		new ButtonSetting(true,		new Vector3(150,	-40,0),	"VideoHosting_0003" ),	// 投稿設定ボタン
	};

	private DialogBase _parent = null;

	private void Start()
	{
		SystemText systemText = Data.SystemText;
		bool bufUse;
		Vector3 bufPos;
		string bufText;
		// 各ボタンの設定
		for(int idx = 0; idx < (int)ButtonType.Max; idx++)
		{
			// A button hidden by _isUse is still positioned, labelled and given its click handler.
			bufUse = BTN_SETTING[idx]._isUse;
			bufPos = BTN_SETTING[idx]._pos;
			bufText = BTN_SETTING[idx]._textKey;

			// ボタンの使用を設定
			_button[idx].gameObject.SetActive(bufUse);
			// ボタンの位置を設定
			_button[idx].transform.localPosition = bufPos;
			// ボタンのラベルを設定
			_buttonLabel[idx].text = bufText.Length == 0 ? "":systemText.Get(bufText);
		}

		// 録画ボタン
		this._button[(int)ButtonType.RecordUpload].onClick.Add(new EventDelegate(new EventDelegate.Callback(this._OnClickButtonRecordUpload)));
		// 録画設定ボタン
		this._button[(int)ButtonType.RecordSetting].onClick.Add(new EventDelegate(new EventDelegate.Callback(this._OnClickButtonRecordSetting)));
		// 録画視聴ボタン
		this._button[(int)ButtonType.RecordWatch].onClick.Add(new EventDelegate(new EventDelegate.Callback(this._OnClickButtonRecordWatch)));
		// 投稿設定ボタン
		this._button[(int)ButtonType.PublishSetting].onClick.Add(new EventDelegate(new EventDelegate.Callback(this._OnClickButtonPublishSetting)));
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// 親を設定
	/// </summary>
	public void SetParent(DialogBase parent)
	{
		// The reference is only stored; unlike the caution dialog's SetParent, nothing is
		// registered on the dialog here.
		this._parent = parent;
	}

	/// <summary>
	/// 録画してアップロード
	/// </summary>
	private void _DelayUploadRecording()
	{
		// インシーンローディングを解放する
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		// アップロード実行
		VideoHostingUtil.UploadRecordingAndSoundMute();
		// ダイアログを閉じる
		this._parent.Close();
	}

	/// <summary>
	/// ビデオ生成して視聴
	/// </summary>
	private void _DelayWatchRecording()
	{
		// インシーンローディングを解放する
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		// 録画視聴実行
		VideoHostingManager.instance.WatchRecording();
		// ダイアログを閉じる
		this._parent.Close();
	}

	/// <summary>
	/// アップロード実行ボタンが押された時のコールバック
	/// </summary>
	private void _OnClickButtonRecordUpload()
	{
		// 通常入力確定SE
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// インシーンローディングを表示
		UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
		// デレイ用のタイマーを開始
		this.StartCoroutine(Timer.DelayMethod(DELAY_PLAY_SEC, this._DelayUploadRecording));
	}

	/// <summary>
	/// 録画視聴ボタンが押された時のコールバック
	/// </summary>
	private void _OnClickButtonRecordWatch()
	{
		// 通常入力確定SE
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// インシーンローディングを表示
		UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
		// デレイ用のタイマーを開始
		this.StartCoroutine(Timer.DelayMethod(DELAY_PLAY_SEC, this._DelayWatchRecording));
	}

	/// <summary>
	/// 録画設定ボタンが押された時のコールバック
	/// </summary>
	private void _OnClickButtonRecordSetting()
	{
		// 通常入力確定SE
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// 親を閉じる
		this._parent.Close();
		// 設定(録画)を開く
		Wizard.Dialog.Setting.SettingBase
			.CreateDialog(Wizard.Dialog.Setting.SettingBase.Type.VIDEOHOSTING_SETTING_RECORD)
			.SetTitleLabel(Data.SystemText.Get("VideoHosting_0002"));
	}

	/// <summary>
	/// 投稿設定ボタンが押された時のコールバック
	/// </summary>
	private void _OnClickButtonPublishSetting()
	{
		// 通常入力確定SE
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// 親を閉じる
		this._parent.Close();
		// 設定(投稿)を開く
		Wizard.Dialog.Setting.SettingBase
			.CreateDialog(Wizard.Dialog.Setting.SettingBase.Type.VIDEOHOSTING_SETTING_PUBLISH)
			.SetTitleLabel(Data.SystemText.Get("VideoHosting_0003"));
	}
}
