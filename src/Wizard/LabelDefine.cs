/*
 * Shared colours and outline settings for UI labels, read as static fields so every screen uses
 * the same values.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Shared label colours and outline styles of the UI.
	/// </summary>
	public static class LabelDefine
	{
		// 通常テキスト色
		public static readonly Color32 TEXT_COLOR_NORMAL = new Color32(255, 255, 255, 255);
		// 非選択(グレー)テキスト色
		public static readonly Color32 TEXT_COLOR_B0B0B0 = new Color32(0xB0, 0xB0, 0xB0, 255);
		/// <summary>
		/// Color32 takes 0 to 255 per channel, with alpha 255 meaning fully opaque.
		/// </summary>
		public static readonly Color32 TEXT_COLOR_ORANGE = new Color32(255, 160, 40, 255);
		public static readonly Color32 TEXT_COLOR_CREAM = new Color32(255, 240, 200, 255);
		public static readonly Color32 TEXT_COLOR_RED = new Color32(255, 60, 60, 255);
		// ボタン上のテキスト色
		public static readonly Color32 TEXT_COLOR_BUTTON_ENABLE = new Color32(255, 255, 255, 255);
		public static readonly Color32 TEXT_COLOR_BUTTON_DISABLE = new Color32(128, 128, 128, 255);

		// クラス名のアウトライン
		public const UILabel.Effect OUTLINE_STYLE_CLASS_NAME = UILabel.Effect.Outline8;
		/// <summary>
		/// Goes with OUTLINE_STYLE_CLASS_NAME: 2 on each axis.
		/// </summary>
		public static readonly Vector2 OUTLINE_DISTANCE_CLASS_NAME = new Vector2(2f, 2f);
	}
}
