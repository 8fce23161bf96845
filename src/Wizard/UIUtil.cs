using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Small helpers shared by the screens: moving widgets, format and battle type names,
	/// id checks, country flags and list texts.
	/// </summary>
	public static class UIUtil
	{
		// 国旗テクスチャのパス
		private const string COUNTRY_TEXTURE_PATH = "Textures/Country/flag_";
		// フォーマットアイコン(小)のスプライト名
		private const string FORMAT_SMALL_SPRITE_PREFIX = "icon_format_s_";
		// 閲覧用IDの桁数
		private const int VIEWER_ID_DIGITS = 9;

		private static readonly StringBuilder _tempStringBuilder = new StringBuilder();

		/// <summary>Shared builder, cleared on each call; use it before the next call only.</summary>
		public static StringBuilder GetTempStringBuilder()
		{
			_tempStringBuilder.Length = 0;
			return _tempStringBuilder;
		}

		public static void SetPositionX(Transform target, float x)
		{
			Vector3 pos = target.localPosition;
			pos.x = x;
			target.localPosition = pos;
		}

		public static void SetPositionY(Transform target, float y)
		{
			Vector3 pos = target.localPosition;
			pos.y = y;
			target.localPosition = pos;
		}

		public static void SetLocalPositionY(Transform target, float y)
		{
			SetPositionY(target, y);
		}

		public static void AddPositionY(this Transform target, float y)
		{
			Vector3 pos = target.localPosition;
			pos.y += y;
			target.localPosition = pos;
		}

		public static string GetFormatName(Format format)
		{
			return Data.SystemText.Get("Common_Format_" + format);
		}

		public static string GetFormatSmallSpriteName(Format format)
		{
			return FORMAT_SMALL_SPRITE_PREFIX + ((int)format).ToString();
		}

		public static string GetBattleTypeName(NetworkDefine.ServerBattleType battleType)
		{
			return Data.SystemText.Get("Common_BattleType_" + battleType);
		}

		public static bool IsTwoPickForReplay(BattleParameter battleParameter)
		{
			return battleParameter != null && battleParameter.IsTwoPick;
		}

		/// <summary>True when text is exactly the given number of digits 0-9.</summary>
		public static bool IsValidIdDigits(string text, int digits)
		{
			if (string.IsNullOrEmpty(text) || text.Length != digits)
			{
				return false;
			}
			foreach (char c in text)
			{
				if (c < '0' || c > '9')
				{
					return false;
				}
			}
			return true;
		}

		public static bool IsValidViewerId(string text)
		{
			return IsValidIdDigits(text, VIEWER_ID_DIGITS);
		}

		/// <summary>The letters of an id, e.g. "12B" gives "B"; empty when it has none.</summary>
		public static string ExtractStringAlphabet(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			foreach (char c in text)
			{
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		public static void SetCountryTexture(UITexture texture, string countryCode)
		{
			if (texture == null)
			{
				return;
			}
			Texture tex = string.IsNullOrEmpty(countryCode) ? null : Resources.Load<Texture>(COUNTRY_TEXTURE_PATH + countryCode.ToLowerInvariant());
			texture.mainTexture = tex;
			texture.gameObject.SetActive(tex != null);
		}

		/// <summary>
		/// Lays out the class name parts with a sub class: the name label keeps the given width at
		/// most, then the grid is laid out again.
		/// </summary>
		public static void AdjustClassInfoPartsSize(ClassInfoParts classInfoParts, FlexibleGrid grid, int maxWidth)
		{
			if (classInfoParts != null && classInfoParts.ClassNameLabel != null && classInfoParts.ClassNameLabel.width > maxWidth)
			{
				classInfoParts.ClassNameLabel.width = maxWidth;
			}
			if (grid != null)
			{
				grid.Reposition();
			}
		}

		/// <summary>
		/// Joins the items with the separator and puts them into the format ({0}); a last separator,
		/// when given, joins the last two items.
		/// </summary>
		public static string CreateListText(List<string> items, string separator, string format, string lastSeparator = null)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
				{
					sb.Append((lastSeparator != null && i == items.Count - 1) ? lastSeparator : separator);
				}
				sb.Append(items[i]);
			}
			return string.IsNullOrEmpty(format) ? sb.ToString() : string.Format(format, sb.ToString());
		}
	}
}
