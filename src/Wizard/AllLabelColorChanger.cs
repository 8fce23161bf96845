/*
 * Each label under the object, inactive ones included, is looked up by the colour it had when
 * first met, never by its current colour. So tables applied one after another never chain: a
 * greyed label maps afresh from its first colour on the next call. A colour matches a table key
 * only when all four channels are equal.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Recolours every label under an object through a colour table (original colour → new colour).
	/// A null table puts every label back to the colour it had before the first change.
	/// </summary>
	public static class AllLabelColorChanger
	{
		// カード詳細(クエスト選択画面上)
		public static readonly Dictionary<Color32, Color32> COLOR_TABLE_DETAIL = new Dictionary<Color32, Color32>
		{
			{ LabelDefine.TEXT_COLOR_NORMAL, new Color32(60, 40, 20, 255) },
			{ LabelDefine.TEXT_COLOR_CREAM, new Color32(90, 60, 30, 255) },
		};

		// クエストボタンのグレーアウト
		public static readonly Dictionary<Color32, Color32> COLOR_TABLE_QUEST_BUTTON = new Dictionary<Color32, Color32>
		{
			{ LabelDefine.TEXT_COLOR_NORMAL, LabelDefine.TEXT_COLOR_B0B0B0 },
			{ LabelDefine.TEXT_COLOR_CREAM, LabelDefine.TEXT_COLOR_B0B0B0 },
		};

		// デッキ選択(ローテーション/アンリミテッド)
		public static readonly Dictionary<Color32, Color32> COLOR_TABLE_DECK_SELECTION_ROTATION_UNLIMITED = new Dictionary<Color32, Color32>
		{
			{ LabelDefine.TEXT_COLOR_NORMAL, new Color32(40, 30, 20, 255) },
		};

		/// <summary>
		/// A box for the first colour, since ConditionalWeakTable takes only a reference type as
		/// its value.
		/// </summary>
		private class OriginalColor
		{
			public Color32 Value;
		}

		/// <summary>
		/// Held weakly per label, so an entry lasts only as long as its label and needs no release
		/// call.
		/// </summary>
		private static readonly ConditionalWeakTable<UILabel, OriginalColor> _originalColors = new ConditionalWeakTable<UILabel, OriginalColor>();

		public static void ChangeAllLabel(this GameObject target, Dictionary<Color32, Color32> colorTable = null)
		{
			if (target == null)
			{
				return;
			}
			foreach (UILabel label in target.GetComponentsInChildren<UILabel>(true))
			{
				OriginalColor original;
				// Only the first call that meets a label records its colour; later calls reuse
				// that record.
				if (!_originalColors.TryGetValue(label, out original))
				{
					original = new OriginalColor { Value = label.color };
					_originalColors.Add(label, original);
				}
				Color32 newColor;
				// A colour absent from the table also reverts. Example: a cream label greyed by
				// COLOR_TABLE_QUEST_BUTTON, then given
				// COLOR_TABLE_DECK_SELECTION_ROTATION_UNLIMITED (no cream key), goes back to
				// cream.
				if (colorTable != null && colorTable.TryGetValue(original.Value, out newColor))
				{
					label.color = newColor;
				}
				else
				{
					label.color = original.Value;
				}
			}
		}
	}
}
