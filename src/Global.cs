/*
 * Collects static settings: a language table with lookups by language code or by device language
 * name, fixed battle positions, scales and colours, and text helpers that strip bracket markup and
 * wrap text to a label. The current-language and font lookups fall back to the English entry when
 * a code is unknown. That entry is in the table, so IsAlphabetLanguage and IsWordBreakLanguage
 * always find a language.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Game-wide settings: languages and their fonts, battle layout constants, colours and text
/// helpers.
/// </summary>
public static class Global
{
	/// <summary>
	/// The enum names double as language codes through ToString (for example "Eng"). Max has no
	/// entry in LanguagePropList.
	/// </summary>
	public enum LANG_TYPE
	{
		Jpn,
		Eng,
		Kor,
		Cht,
		Chs,
		Fre,
		Ger,
		Ita,
		Spa,
		Max,
	}

	//! 描画レイヤー (Unity layer numbers).
	public enum Layer
	{
		FIELD = 8,
		BATTLE_CARD = 9,
		CARD_FRONT = 10,
	}

	public class LanguageProp
	{
		public string LangType;
		public string DisplayName;
		public string FontType;
		public SystemLanguage SystemLanguage;
		public bool IsAlphabet;
		public bool IsWordBreak;

		public LanguageProp(LANG_TYPE langType, string displayName, string fontType, SystemLanguage systemLanguage, bool isAlphabet, bool isWordBreak)
		{
			// Stored as the enum name, which is the form FindLanguage compares against.
			LangType = langType.ToString();
			DisplayName = displayName;
			FontType = fontType;
			SystemLanguage = systemLanguage;
			IsAlphabet = isAlphabet;
			IsWordBreak = isWordBreak;
		}
	}

	/// <summary>
	/// French, German, Italian and Spanish reuse the "eng" font type. Korean keeps words whole but
	/// is not marked as alphabetic.
	/// </summary>
	public static readonly List<LanguageProp> LanguagePropList = new List<LanguageProp>
	{
		new LanguageProp(LANG_TYPE.Jpn, "日本語", "jpn", SystemLanguage.Japanese, false, false),
		new LanguageProp(LANG_TYPE.Eng, "English", "eng", SystemLanguage.English, true, true),
		new LanguageProp(LANG_TYPE.Kor, "한국어", "kor", SystemLanguage.Korean, false, true),
		new LanguageProp(LANG_TYPE.Cht, "繁體中文", "cht", SystemLanguage.ChineseTraditional, false, false),
		new LanguageProp(LANG_TYPE.Chs, "简体中文", "chs", SystemLanguage.ChineseSimplified, false, false),
		new LanguageProp(LANG_TYPE.Fre, "Français", "eng", SystemLanguage.French, true, true),
		new LanguageProp(LANG_TYPE.Ger, "Deutsch", "eng", SystemLanguage.German, true, true),
		new LanguageProp(LANG_TYPE.Ita, "Italiano", "eng", SystemLanguage.Italian, true, true),
		new LanguageProp(LANG_TYPE.Spa, "Español", "eng", SystemLanguage.Spanish, true, true),
	};

	//! 全ロード完了 (set by the set-up once the owned cards and the deck are in).
	public static bool IS_LOAD_ALLDONE = false;

	/// <summary>
	/// Null until some other code assigns a font; GAME_FONT_NAME starts at the English font type.
	/// </summary>
	public static Font GAME_FONT = null;
	public static string GAME_FONT_NAME = "eng";

	//! 先読みするリーダースキン.
	public static readonly List<int> PreLoadSkinId = new List<int>();

	//! コラボスキンのID帯 (skin ids 9100..9199).
	private const int SN_COLLAB_SKIN_MIN = 9100;
	/// <summary>
	/// Both bounds are inclusive in IsSnCollabSkin, so 9100 and 9199 both count.
	/// </summary>
	private const int SN_COLLAB_SKIN_MAX = 9199;

	// Battle layout
	//! 2Dカード画像の切り出し範囲 (the whole texture).
	public static readonly Rect CARD_2D_UV_RECT = new Rect(0f, 0f, 1f, 1f);
	public static readonly Vector3 CARD_BASE_POS = new Vector3(0f, 0f, 0f);
	public static readonly Vector3 CARD_BASE_ROT = new Vector3(0f, 0f, 0f);
	public static readonly Vector3 CARD_BATTLE_SCALE = new Vector3(0.5f, 0.5f, 0.5f);
	public static readonly Vector3 CARD_BATTLE_ROTATION = new Vector3(90f, 0f, 0f);
	/// <summary>
	/// Player and enemy class positions mirror each other across z = 0.
	/// </summary>
	public static readonly Vector3 CLASS_BATTLE_POSITION_PLAYER = new Vector3(0f, 0f, -3.6f);
	public static readonly Vector3 CLASS_BATTLE_POSITION_ENEMY = new Vector3(0f, 0f, 3.6f);
	public static readonly Vector3 CLASS_BATTLE_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 EP_PANEL_POSITION_PLAYER = new Vector3(-560f, -160f, 0f);
	public static readonly Vector3 PLAYER_CHOICE_BRAVE_BUTTON_POSITION = new Vector3(420f, -120f, 0f);
	/// <summary>
	/// The zoomed player button sits 80 units higher than the normal one.
	/// </summary>
	public static readonly Vector3 PLAYER_CHOICE_BRAVE_BUTTON_POSITION_ZOOM = new Vector3(420f, -40f, 0f);
	public static readonly Vector3 ENEMY_CHOICE_BRAVE_BUTTON_POSITION = new Vector3(420f, 120f, 0f);
	public static readonly Vector3 SCALE_CARD_ICON = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 SCALE_NAME_TEXT = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 POSITION_NAME_TEXT = new Vector3(0f, 118f, 0f);
	public static readonly Vector3 POSITION_COST_ICON = new Vector3(-82f, 118f, 0f);
	public static readonly Vector3 POSITION_ATK_ICON = new Vector3(-82f, -118f, 0f);
	public static readonly Vector3 POSITION_LIFE_ICON = new Vector3(82f, -118f, 0f);

	// Colours
	public static readonly Color CARD_DEFAULT_COLOR = Color.white;
	public static readonly Color CARD_PASSIVE_COLOR = new Color(0.6f, 0.6f, 0.6f, 1f);
	public static readonly Color CARD_BLESS_EFFECT_COLOR = new Color(1f, 0.9f, 0.4f, 1f);
	public static readonly Color CARD_POWERDOWN_EFFECT_COLOR = new Color(0.5f, 0.5f, 1f, 1f);
	public static readonly Color CARD_LABEL_FRAME_ATTACK_COLOR = new Color(1f, 0.85f, 0.2f, 1f);
	public static readonly Color CARD_LABEL_FRAME_HEALTH_COLOR = new Color(0.3f, 1f, 0.3f, 1f);
	public static readonly Color CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR = new Color(1f, 0.3f, 0.3f, 1f);
	public static readonly Color CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR = new Color(1f, 0.6f, 0.2f, 1f);
	public static readonly Color PROTECTION_COLOR_DAMAGE_CUT = new Color(0.4f, 0.8f, 1f, 1f);
	public static readonly Color PROTECTION_COLOR_DAMAGE_REFLECTION = new Color(1f, 0.5f, 0.8f, 1f);
	public static readonly Color PROTECTION_COLOR_INDESTRUCTIBLE = new Color(1f, 1f, 0.5f, 1f);
	public static readonly Color PROTECTION_COLOR_MULTI_INVALID = new Color(0.7f, 0.5f, 1f, 1f);
	public static readonly Color EVOLVE_TRAIL_COLOR_NORMAL = new Color(1f, 0.9f, 0.5f, 1f);
	public static readonly Color EVOLVE_TRAIL_COLOR_SKILL = new Color(0.5f, 0.8f, 1f, 1f);
	public static readonly Color FRAME_COLOR_CAN_ACT = new Color(0.3f, 1f, 0.3f, 1f);
	public static readonly Color FRAME_COLOR_SELECTABLE = new Color(1f, 0.9f, 0.2f, 1f);
	/// <summary>
	/// Same RGBA as FRAME_COLOR_SELECTABLE, but kept as a separate field.
	/// </summary>
	public static readonly Color FRAME_COLOR_SKILL_YELLOW = new Color(1f, 0.9f, 0.2f, 1f);
	public static readonly Color FRAME_COLOR_SKILL_LIGHT_BLUE = new Color(0.4f, 0.9f, 1f, 1f);
	public static readonly Color FRAME_COLOR_FUSION_METAMORPHOSE = new Color(0.8f, 0.4f, 1f, 1f);

	// Turn messages ("Your turn" in white, the opponent's in red)
	public const string CURRENT_TURN_WHITE_MSG = "white";
	public const string CURRENT_TURN_RED_MSG = "red";

	private static LanguageProp FindLanguage(string langType)
	{
		// Linear search with an exact, case-sensitive comparison; the first match wins and no
		// match gives null.
		foreach (LanguageProp prop in LanguagePropList)
		{
			if (prop.LangType == langType)
			{
				return prop;
			}
		}
		return null;
	}

	private static LanguageProp CurrentLanguage()
	{
		// A stored text language missing from the table falls back to English.
		return FindLanguage(Cute.CustomPreference.GetTextLanguage()) ?? FindLanguage(LANG_TYPE.Eng.ToString());
	}

	public static bool IsSupportedLanguageType(string langType)
	{
		return FindLanguage(langType) != null;
	}

	public static string GetDisplayLanguage(string langType)
	{
		LanguageProp prop = FindLanguage(langType);
		// An unknown code is returned unchanged as its own display name.
		return prop != null ? prop.DisplayName : langType;
	}

	//! 言語に対応するフォント名.
	public static string GetFontLangType(string langType)
	{
		LanguageProp prop = FindLanguage(langType);
		// An unknown code gets the English font type, "eng".
		return prop != null ? prop.FontType : FindLanguage(LANG_TYPE.Eng.ToString()).FontType;
	}

	//! 端末の言語 (the SystemLanguage name).
	public static string GetSystemLanguage()
	{
		// Gives the SystemLanguage enum name, such as "Japanese", which is the form
		// GetLanguageType matches.
		return Application.systemLanguage.ToString();
	}

	public static bool IsSupportedSystemLanguage(string systemLanguage)
	{
		// True for plain "Chinese" as well, because GetLanguageType maps it to Chs.
		return GetLanguageType(systemLanguage) != null;
	}

	//! 端末の言語からゲームの言語へ; null when unsupported.
	public static string GetLanguageType(string systemLanguage)
	{
		// Table entries are checked first. Plain Chinese, which is neither Traditional nor
		// Simplified, has no row and is mapped to Chs below.
		foreach (LanguageProp prop in LanguagePropList)
		{
			if (prop.SystemLanguage.ToString() == systemLanguage)
			{
				return prop.LangType;
			}
		}
		if (systemLanguage == SystemLanguage.Chinese.ToString())
		{
			return LANG_TYPE.Chs.ToString();
		}
		return null;
	}

	public static bool IsAlphabetLanguage()
	{
		return CurrentLanguage().IsAlphabet;
	}

	public static bool IsWordBreakLanguage()
	{
		return CurrentLanguage().IsWordBreak;
	}

	public static bool IsSnCollabSkin(int skinId)
	{
		return skinId >= SN_COLLAB_SKIN_MIN && skinId <= SN_COLLAB_SKIN_MAX;
	}

	//! BBCode ([b], [-], [ff0000]...) を取り除く.
	public static string ConvertToWithoutBBCode(string text)
	{
		// Removes every bracketed run that contains no bracket, tags or not. For example,
		// "[b]Hi[/b]" becomes "Hi", and "[]" is removed too.
		return string.IsNullOrEmpty(text) ? text : Regex.Replace(text, @"\[[^\[\]]*\]", "");
	}

	public static int GetTextLineCount(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return 0;
		}
		// A trailing newline counts an extra empty line: "a\n" gives 2.
		return text.Split('\n').Length;
	}

	//! ラベル幅で折り返した文字列 (words kept whole in word-break languages).
	public static string GetConvertWrapText(UILabel label, string text)
	{
		if (label == null || string.IsNullOrEmpty(text))
		{
			return text;
		}
		// Treats every character as fontSize wide. For example, width 300 with font size 24 allows
		// 12 characters. Both Max calls keep a zero size or width from giving zero or dividing by
		// zero.
		int perLine = Mathf.Max(1, label.width / Mathf.Max(1, label.fontSize));
		bool wordBreak = IsWordBreakLanguage();
		StringBuilder result = new StringBuilder();
		// Existing newlines are kept, and the character count starts over for each source line.
		foreach (string line in text.Split('\n'))
		{
			if (result.Length > 0)
			{
				result.Append('\n');
			}
			int count = 0;
			// Word-break languages wrap between space-separated words; other languages may wrap
			// after any character.
			foreach (string word in wordBreak ? line.Split(' ') : SplitChars(line))
			{
				// Counts only visible characters, with markup stripped, plus one for the space
				// before a word that is not first on its line.
				int length = ConvertToWithoutBBCode(word).Length + (wordBreak && count > 0 ? 1 : 0);
				// The count > 0 test always places the first unit on a line, so a word longer than
				// perLine stays whole and overflows. With perLine 10, "hello world" gives "hello"
				// (5), then 5 + 6 = 11 > 10, so a newline comes before "world".
				if (count > 0 && count + length > perLine)
				{
					result.Append('\n');
					count = 0;
					// After a break the leading space is dropped, so the length is recomputed
					// without it.
					length = ConvertToWithoutBBCode(word).Length;
				}
				else if (wordBreak && count > 0)
				{
					result.Append(' ');
				}
				result.Append(word);
				count += length;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Lazily yields each character as its own string so both wrap modes can share one loop.
	/// </summary>
	private static IEnumerable<string> SplitChars(string line)
	{
		foreach (char c in line)
		{
			yield return c.ToString();
		}
	}

	//! 名前ラベルを設定し、長い名前は幅に収まるよう縮める.
	public static void SetRepositionNameLabel(UILabel label, string name, bool isShrink = true)
	{
		if (label == null)
		{
			return;
		}
		label.text = name;
		// With isShrink false the label's existing overflow method is left as it was, not reset.
		if (isShrink)
		{
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
		}
	}
}
