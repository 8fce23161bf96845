/*
 * Drives a dialog where the player picks a text language and a voice language, then confirms and
 * applies them. Create puts the prefab inside a close dialog, and CreateSwitchLanguageDialog loads
 * the saved settings into _selectTextLanguage and _selectVoiceLanguage. The two drum-roll
 * sub-dialogs change those pending fields while the main dialog is hidden, and
 * UpdateSelectLanguageLabel shows them. Pressing the main button either returns early when nothing
 * changed or opens a confirmation dialog. Its button calls ChangeLanguage, which writes the
 * savedata keys, reinitialises settings, master data and system text, sets movie subtitles and
 * finally invokes the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Cute;

// 言語切り替え画面のスクリプト
public class SwitchLanguage : MonoBehaviour
{
	[SerializeField] private UILabel _labelSelectTextLanguage;
	[SerializeField] private UILabel _labelSelectVoiceLanguage;
	[SerializeField] private GameObject _myPageLayoutRoot;
	[SerializeField] private GameObject _titleLayoutRoot;
	[SerializeField] private UIToggle _useSmallResource;

	/// <summary>
	/// _languageKeyList and _languageTextList are filled in parallel from Global.LanguagePropList,
	/// so an index picked in the drum roll of display names is the same index in the list of
	/// language keys.
	/// </summary>
	private List<string> _languageTextList = new List<string> ();
	private List<string> _languageKeyList = new List<string> ();
	/// <summary>
	/// Display texts for the voice options of the pending text language, rebuilt each time the
	/// voice drum roll opens; its order matches the array in _dictTableVoiceLanguage for that
	/// language.
	/// </summary>
	private List<string> _languageTextListVoice = new List<string> ();
	/// <summary>
	/// Index last reported by a drum roll's selection callback; read only when that drum roll's
	/// button is pressed.
	/// </summary>
	private int _currentTextIndex = 0;
	private int _currentVoiceIndex = 0;
	/// <summary>
	/// Pending choices, not saved yet; IsSameCurrentLanguage compares them with savedata, and
	/// ChangeLanguage stores them only after the player confirms.
	/// </summary>
	private string _selectTextLanguage = "";
	private string _selectVoiceLanguage = "";
	/// <summary>
	/// Cleared by the first toggle change, so only later changes play a sound effect.
	/// </summary>
	private bool _isFirstCallUseSmallResourceToggleChange = true;
	private const int DEFAULT_INDEX = 0;

	/// <summary>
	/// Maps each text language to the voice languages it may be paired with, and the entry at
	/// DEFAULT_INDEX is the default voice. For example Fre gives {Eng, Jpn}, so French text
	/// defaults to English voice, while Chs and Cht allow only Jpn.
	/// </summary>
	private static readonly Dictionary<string, string[]> _dictTableVoiceLanguage = new Dictionary<string, string[]>
	{
		{Global.LANG_TYPE.Eng.ToString(),new string[]{
				Global.LANG_TYPE.Eng.ToString(),
				Global.LANG_TYPE.Jpn.ToString()
			}
		},
		{Global.LANG_TYPE.Kor.ToString(),new string[]{
				Global.LANG_TYPE.Kor.ToString(),
				Global.LANG_TYPE.Jpn.ToString()
			}
		},
		{Global.LANG_TYPE.Chs.ToString(),new string[]{
				Global.LANG_TYPE.Jpn.ToString()
			}
		},
		{Global.LANG_TYPE.Cht.ToString(),new string[]{
				Global.LANG_TYPE.Jpn.ToString()
			}
		},
		{Global.LANG_TYPE.Fre.ToString(),new string[]{
				Global.LANG_TYPE.Eng.ToString(),
				Global.LANG_TYPE.Jpn.ToString()
			}
		},
		{Global.LANG_TYPE.Ita.ToString(),new string[]{
				Global.LANG_TYPE.Eng.ToString(),
				Global.LANG_TYPE.Jpn.ToString()
			}
		},
		{Global.LANG_TYPE.Ger.ToString(),new string[]{
				Global.LANG_TYPE.Eng.ToString(),
				Global.LANG_TYPE.Jpn.ToString()
			}
		},
		{Global.LANG_TYPE.Spa.ToString(),new string[]{
				Global.LANG_TYPE.Eng.ToString(),
				Global.LANG_TYPE.Jpn.ToString()
			}
		}
	};
	/// <summary>
	/// For each text language, the system-text key naming each allowed voice option; its pairs
	/// mirror _dictTableVoiceLanguage, so GetVoiceLanguageViewText finds a label for every voice
	/// the drum roll offers.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> _dictTableVoiceLanguageViewText = new Dictionary<string, Dictionary<string, string>> {
		{Global.LANG_TYPE.Eng.ToString(),new Dictionary<string,string>{
				{Global.LANG_TYPE.Eng.ToString(),"System_Eng_Eng"},
				{Global.LANG_TYPE.Jpn.ToString(),"System_Eng_Jpn"}
			}
		},
		{Global.LANG_TYPE.Kor.ToString(),new Dictionary<string,string>{
				{Global.LANG_TYPE.Kor.ToString(),"System_Kor_Kor"},
				{Global.LANG_TYPE.Jpn.ToString(),"System_Kor_Jpn"}
			}
		},
		{Global.LANG_TYPE.Chs.ToString(),new Dictionary<string,string>{
				{Global.LANG_TYPE.Jpn.ToString(),"System_Chs_Jpn"}
			}
		},
		{Global.LANG_TYPE.Cht.ToString(),new Dictionary<string,string>{
				{Global.LANG_TYPE.Jpn.ToString(),"System_Cht_Jpn"}
			}
		},
		{Global.LANG_TYPE.Fre.ToString(),new Dictionary<string,string>{
				{Global.LANG_TYPE.Eng.ToString(),"System_Fre_Eng"},
				{Global.LANG_TYPE.Jpn.ToString(),"System_Fre_Jpn"}
			}
		},
		{Global.LANG_TYPE.Ita.ToString(),new Dictionary<string,string>{
				{Global.LANG_TYPE.Eng.ToString(),"System_Ita_Eng"},
				{Global.LANG_TYPE.Jpn.ToString(),"System_Ita_Jpn"}
			}
		},
		{Global.LANG_TYPE.Ger.ToString(),new Dictionary<string,string>{
				{Global.LANG_TYPE.Eng.ToString(),"System_Ger_Eng"},
				{Global.LANG_TYPE.Jpn.ToString(),"System_Ger_Jpn"}
			}
		},
		{Global.LANG_TYPE.Spa.ToString(),new Dictionary<string,string>{
				{Global.LANG_TYPE.Eng.ToString(),"System_Spa_Eng"},
				{Global.LANG_TYPE.Jpn.ToString(),"System_Spa_Jpn"}
			}
		}
	};

	/// <summary>
	/// Main dialog holding this view; hidden with SetDisp(false) while a drum roll is open and
	/// reopened from the drum roll's callbacks.
	/// </summary>
	private DialogBase _switchLanguageDialog = null;

	/// <summary>
	/// 生成（各シーン用）
	/// </summary>
	public static void Create (bool isForceConfirmDialog, bool isTitle, Action<bool> decideCallback, Action decideCallbackWhenSameChoice = null)
	{
		// The prefab is instantiated and attached to a close dialog with SetObj before setup, so
		// CreateSwitchLanguageDialog configures a dialog that already contains this view.
		var switchLanguage = Instantiate (UIManager.GetInstance ().SwitchLanguagePrefab);
		var dialog = UIManager.GetInstance ().CreateDialogClose ();
		dialog.SetObj (switchLanguage.gameObject);

		switchLanguage.CreateSwitchLanguageDialog (
			dialog,
			isForceConfirmDialog,
			isTitle,
			decideCallback,
			decideCallbackWhenSameChoice
		);
	}

	/// <summary>
	/// 最初の音声言語を取得
	/// </summary>
	public static string GetDefaultVoiceLanguage (string languageKey)
	{
		// A key missing from the table falls back to Eng; e.g. Fre returns Eng, Chs returns Jpn.
		if (_dictTableVoiceLanguage.ContainsKey (languageKey)) {
			return _dictTableVoiceLanguage [languageKey] [DEFAULT_INDEX];
		} else {
			return Global.LANG_TYPE.Eng.ToString ();
		}
	}

	/// <summary>
	/// decideCallback receives true when the confirmed text or voice language differs from the
	/// saved one. decideCallbackWhenSameChoice runs instead when neither language nor resource mode
	/// changed and confirmation is not forced.
	/// </summary>
	public void CreateSwitchLanguageDialog (DialogBase dialog, bool isForceConfirmDialog, bool isTitle, Action<bool> decideCallback, Action decideCallbackWhenSameChoice = null)
	{
		var systemText = Data.SystemText;
		_switchLanguageDialog = dialog;
		_switchLanguageDialog.SetSize (DialogBase.Size.M);
		_switchLanguageDialog.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		_switchLanguageDialog.SetButtonText (systemText.Get ("Common_0004"));
		_switchLanguageDialog.SetTitleLabel (systemText.Get ("Dia_Language_003_Title"));

		// Cleared before filling, so setting up the same instance again does not duplicate
		// entries.
		_languageKeyList.Clear ();
		_languageTextList.Clear ();

		foreach (var pair in Global.LanguagePropList) {
			_languageKeyList.Add (pair.LangType);
			_languageTextList.Add (pair.DisplayName);
		}

		isTitle = true;
		_titleLayoutRoot.SetActive (isTitle);
		_myPageLayoutRoot.SetActive (!isTitle);
		// The toggle is on when the stored resource status is 2; ChangeLanguage writes 2 for on
		// and 1 for off.
		_useSmallResource.value = PlayerPrefsCache.Instance.GetValue (PlayerPrefsWrapper.SMALL_RESOURCE_STATUS) == 2;
		// The handler only plays a sound; the toggle's value is read when the main button is
		// pressed.
		_useSmallResource.onChange.Add (new EventDelegate (() => {
			OnClickUseSmallResource ();
		}));

		// Starts from saved settings: text defaults to Eng, and voice defaults to the first
		// allowed voice for that text language, e.g. saved Kor with no voice setting gives Kor.
		_selectTextLanguage = Toolbox.SavedataManager.GetString ("LANG_SETTING", Global.LANG_TYPE.Eng.ToString ());
		_selectVoiceLanguage = Toolbox.SavedataManager.GetString (
			"LANG_SOUND_SETTING",
		                       GetDefaultVoiceLanguage (_selectTextLanguage)
		                   );

		UpdateSelectLanguageLabel ();
		_switchLanguageDialog.SetButtonDelegate (() => {

			// Compares the stored resource mode with the toggle, so a resource change alone also
			// leads to confirmation.
			var before = PlayerPrefsCache.Instance.GetValue (PlayerPrefsWrapper.SMALL_RESOURCE_STATUS) == 2;
			var after = _useSmallResource.value;
			// When isTitle holds, the new value is forced to the stored one, so the resource
			// setting never counts as a change there.
			if (isTitle) {
				after = before;
			}

			// 言語もリソースも変更なしの場合
			if (IsSameCurrentLanguage () && before == after && !isForceConfirmDialog) {
				// 最初の起動ではない事にする
				Toolbox.SavedataManager.SetString ("LANG_FIRST_SET", "1");
				// Nothing changed: the first-setup flag is still marked, but confirmation and
				// reinitialisation are skipped.
				decideCallbackWhenSameChoice.Call ();
				return;
			}

			var dia = UIManager.GetInstance ().CreateDialogClose ();
			dia.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dia.SetTitleLabel (systemText.Get ("System_0040"));
			// The message format takes the text language name, the voice option name and the
			// resource mode text as arguments 0, 1 and 2.
			var selectTextLanguageViewText = GetTextLanguageViewText (_selectTextLanguage);
			var selectTextVoiceViewText = GetVoiceLanguageViewText (_selectTextLanguage, _selectVoiceLanguage);
			var smallResource = Data.SystemText.Get (after ? "System_0062" : "System_0061");
			// 初回時はメッセージ内容違うパターン
			var message = Wizard.PlayerPrefsCache.Instance.GetValue (Wizard.PlayerPrefsWrapper.SMALL_RESOURCE_STATUS) == 0 ? "System_0063" : "System_0041";
			dia.SetText (string.Format (systemText.Get (message), selectTextLanguageViewText, selectTextVoiceViewText, smallResource), false);

			// Captured before ChangeLanguage runs because it overwrites savedata; computed
			// afterwards, IsSameCurrentLanguage would always be true and the callback would always
			// get false.
			var selectText = _selectTextLanguage;
			var selectVoice = _selectVoiceLanguage;
			var isSameCurrentLanguage = IsSameCurrentLanguage ();
			dia.SetButtonText (systemText.Get ("Common_0004"));
			dia.SetButtonDelegate (() => {
                // Outside the title scene a network task runs first and ChangeLanguage is called
                // from its completion callback, which ignores resultCode; in the title scene it is
                // applied immediately.
                if (UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Title) {
                    UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(new CheckTimeSlipRotationPeriodTask(), (resultCode) =>
                    {
                        ChangeLanguage(isTitle,
                            after,
                            decideCallback,
                            selectText,
                            selectVoice,
                            isSameCurrentLanguage);
                    }, null, null, true, false, true, true));
                }else{
                        ChangeLanguage(isTitle,
                            after,
                            decideCallback,
                            selectText,
                            selectVoice,
                            isSameCurrentLanguage);
                }
            });
		});
	}

	/// <summary>
	/// Savedata is written first and the preferences are set from the values just saved. Then
	/// framework settings, resource path, master data and system text are reinitialised in that
	/// order, and the callback runs last.
	/// </summary>
	private static void ChangeLanguage(bool isTitle,
                                       bool afterUseSmallResource,
                                       Action<bool> decideCallback,
                                       string selectTextLanguage,
                                       string selectVoiceLanguage,
                                       bool isSameCurrentLanguage)
	{
		// 言語切り替えの処理
		Toolbox.SavedataManager.SetString ("LANG_SETTING", selectTextLanguage);

		// 文字言語に対応したフォントの切り替えの処理
		var lang_font = Global.GetFontLangType (selectTextLanguage);
		// The font key is derived from the text language and stored next to it.
		Toolbox.SavedataManager.SetString ("LANG_FONT", lang_font);

		// Read back from savedata rather than taken from the argument, so the preference matches
		// what is stored.
		CustomPreference.SetTextLanguage (Toolbox.SavedataManager.GetString ("LANG_SETTING", Global.LANG_TYPE.Eng.ToString ()));

		// 音声言語切り替え
		Toolbox.SavedataManager.SetString ("LANG_SOUND_SETTING", selectVoiceLanguage);
		CustomPreference.SetSoundLanguage (Toolbox.SavedataManager.GetString ("LANG_SOUND_SETTING", Global.LANG_TYPE.Eng.ToString ()));

		// Resource mode is written only outside the title: 2 for small resources, 1 otherwise.
		if (!isTitle) {
			//リソースモードの設定
			PlayerPrefsCache.Instance.SetValue (
				PlayerPrefsWrapper.SMALL_RESOURCE_STATUS,
				afterUseSmallResource ?
				2 :
				1
			);
		}

		// 起動後に言語切り替えしたので、今後は確認ダイアログは表示しない
		Toolbox.SavedataManager.SetString ("LANG_FIRST_SET", "1");

		Wizard.ToolboxGame.SetUp.InitFrameWorkSettings ();
		CustomPreference.createResourcePath ();

		// 各マスタデータの初期化（マスタデータ内に、翻訳テキストがありますので、そこを初期化しないと切り替え後に反映されない。）
		Data.Initialize ();

		Wizard.Data.SystemText.Initialize ();

		// Subtitles go on whenever voice and text differ, e.g. Fre text with Eng voice, and off
		// when they match, such as Eng with Eng.
		if (selectTextLanguage != selectVoiceLanguage) {
			// ムービー字幕On
			PlayerPrefsWrapper.SetBool (PlayerPrefsWrapper.MOVIE_SUBTITLES, true);
		} else {
			// ムービー字幕Off
			PlayerPrefsWrapper.SetBool (PlayerPrefsWrapper.MOVIE_SUBTITLES, false);
		}
		// Passes true when text or voice differs from what was saved before this call.
		decideCallback.Call (!isSameCurrentLanguage);
	}

	/// <summary>
	/// 表示言語切り替えダイアログを表示
	/// </summary>
	public void CreateSwitchTextLanguageDialog ()
	{
		// The main dialog is hidden while the drum roll is open; both the confirm and the close
		// callbacks reopen it.
		_switchLanguageDialog.SetDisp (false);

		// A saved key missing from LanguagePropList starts the drum roll at index 0.
		_currentTextIndex = _languageKeyList.FindIndex (k => k == _selectTextLanguage);
		if (_currentTextIndex == -1) {
			_currentTextIndex = DEFAULT_INDEX;
		}

		var dia = DrumrollDialog.Create (
			         _languageTextList,
			         _currentTextIndex,
			onSelectTextLanguage,
			         null,
			         null,
			         ""
		         );

		var systemText = Data.SystemText;
		dia.SetTitleLabel (systemText.Get ("Dia_Language_001_Text_Title"));
		dia.SetButtonText (systemText.Get ("Common_0004"));
		dia.ResetBackViewAlpha ();

		// Confirming a text language resets the voice to that language's default, since the
		// previous voice may not be allowed; e.g. switching from Eng to Chs forces Jpn.
		dia.onPushButton1 = () => {
			_selectTextLanguage = _languageKeyList [_currentTextIndex];
			_selectVoiceLanguage = GetDefaultVoiceLanguage (_selectTextLanguage);
			UpdateSelectLanguageLabel ();
			_switchLanguageDialog.ReOpen (true);
			dia.InactiveBackView ();
		};
		dia.onCloseWithoutSelect = () => {
			_switchLanguageDialog.ReOpen (true);
			dia.InactiveBackView ();
		};
	}

	/// <summary>
	/// Only records the index; the choice is applied when the drum roll's button is pressed.
	/// </summary>
	private void onSelectTextLanguage (int index)
	{
		_currentTextIndex = index;
	}

	/// <summary>
	/// 音声言語切り替えダイアログを表示
	/// </summary>
	public void CreateSwitchVoiceLanguageDialog ()
	{
		_switchLanguageDialog.SetDisp (false);

		// Voice options depend on the pending text language, so the list is rebuilt every time
		// this opens.
		var list = _dictTableVoiceLanguage [_selectTextLanguage];

		// Starts at 0 and moves to the entry matching the pending voice, so a voice not in the
		// list shows the default.
		_currentVoiceIndex = DEFAULT_INDEX;
		_languageTextListVoice.Clear ();

		for (int i = 0; i < list.Length; ++i) {
			var key = list [i];
			_languageTextListVoice.Add (GetVoiceLanguageViewText (_selectTextLanguage, key));
			if (_selectVoiceLanguage == key) {
				_currentVoiceIndex = i;
			}
		}
		var dia = DrumrollDialog.Create (
			         _languageTextListVoice,
			         _currentVoiceIndex,
			onSelectVoiceLanguage,
			         null,
			         null,
			         ""
		         );

		var systemText = Data.SystemText;
		dia.SetTitleLabel (systemText.Get ("Dia_Language_002_Voice_Title"));
		dia.SetButtonText (systemText.Get ("Common_0004"));
		dia.ResetBackViewAlpha ();

		dia.onPushButton1 = () => {
			// The index maps back through the same array that built the list, so the shown text
			// and the stored key stay aligned.
			_selectVoiceLanguage = _dictTableVoiceLanguage [_selectTextLanguage] [_currentVoiceIndex];
			UpdateSelectLanguageLabel ();
			_switchLanguageDialog.ReOpen (true);
			dia.InactiveBackView ();
		};
		dia.onCloseWithoutSelect = () => {
			_switchLanguageDialog.ReOpen (true);
			dia.InactiveBackView ();
		};
	}

	private void onSelectVoiceLanguage (int index)
	{
		_currentVoiceIndex = index;
	}

	private void UpdateSelectLanguageLabel ()
	{
		_labelSelectTextLanguage.text = GetTextLanguageViewText (_selectTextLanguage);
		_labelSelectVoiceLanguage.text = GetVoiceLanguageViewText (_selectTextLanguage, _selectVoiceLanguage);
	}

	/// <summary>
	/// Returns an empty string for a key Global does not support.
	/// </summary>
	private string GetTextLanguageViewText (string key)
	{
		var text = string.Empty;

		if (Global.IsSupportedLanguageType (key)) {
			text = Global.GetDisplayLanguage (key);
		}
		return text;
	}

	/// <summary>
	/// Empty when the pair is not in _dictTableVoiceLanguageViewText, e.g. text Chs with voice Eng.
	/// </summary>
	private string GetVoiceLanguageViewText (string textKey, string voiceKey)
	{
		var text = string.Empty;

		if (_dictTableVoiceLanguageViewText.ContainsKey (textKey) &&
		    _dictTableVoiceLanguageViewText [textKey].ContainsKey (voiceKey)) {
			text = Data.SystemText.Get (_dictTableVoiceLanguageViewText [textKey] [voiceKey]);
		}
		return text;
	}

	/// <summary>
	/// True only when both pending values equal the saved ones, read with the same Eng defaults
	/// used elsewhere.
	/// </summary>
	private bool IsSameCurrentLanguage ()
	{
		var textLanguage = Toolbox.SavedataManager.GetString ("LANG_SETTING", Global.LANG_TYPE.Eng.ToString ());
		var voiceLanguage = Toolbox.SavedataManager.GetString ("LANG_SOUND_SETTING", Global.LANG_TYPE.Eng.ToString ());
		return _selectTextLanguage == textLanguage && _selectVoiceLanguage == voiceLanguage;
	}


	/// <summary>
	/// Only plays the on or off toggle sound; it changes no setting.
	/// </summary>
	private void OnClickUseSmallResource ()
	{
		// 最初の１回はSEならさない
		if (_isFirstCallUseSmallResourceToggleChange == false) {
			var SEType = _useSmallResource.value ? Se.TYPE.SYS_2_2_1_BUTTON_TOGGLE_ON : Se.TYPE.SYS_2_2_1_BUTTON_TOGGLE_OFF;
			GameMgr.GetIns ().GetSoundMgr ().PlaySe (SEType, false);
		}
		_isFirstCallUseSmallResourceToggleChange = false;
	}
}
