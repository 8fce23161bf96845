/*
 * Builds one background row from an array of text columns read in a fixed order, with a running
 * index moving each column to the next property. Numbers are parsed with the invariant culture. A
 * column that is missing or will not parse falls back to a default, and several defaults reuse
 * earlier columns, so a short row still gives a full record.
 */
using System.Globalization;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// マイページ背景 (着せ替え) のマスター1行: キャラクターの拡大率と位置 (16:9 と 13:6 の画面それぞれ)、
	/// エフェクトをキャラクターに付けるか、Spine カメラの大きさ、シェーダーの境界値。
	/// 行は「ID, Scale, Scale2, X, Y, X2, Y2, 前エフェクト付け(0/1), 後エフェクト付け(0/1), カードシェーダー(0/1), カメラサイズ, 境界, 分割, 名前」。名前の列がなければ ID を名前とする。
	/// </summary>
	public class MyPageCustomBGMasterData
	{
		public string Id { get; private set; }
		public float Scale { get; private set; } = 1f;
		public float Scale2 { get; private set; } = 1f;
		public Vector3 Position { get; private set; }
		public Vector3 Position2 { get; private set; }
		public bool IsFrontEffectAttachCharacter { get; private set; }
		public bool IsBackEffectAttachCharacter { get; private set; }
		public bool IsBGCardShader { get; private set; }
		public float SpineCameraSize { get; private set; } = 1f;
		public float ShaderAlphaBorder { get; private set; }
		public float ShaderAlphaDevide { get; private set; } = 1f;
		public string Name { get; private set; }

		public MyPageCustomBGMasterData(string[] columns)
		{
			int i = 0;
			Id = columns[i++];
			Scale = ReadFloat(columns, i++, Scale);
			// Falls back to Scale, which the previous column has just set, so a row without Scale2
			// uses one scale on both screens; for example, columns "a","1.5" give Scale and Scale2
			// both 1.5.
			Scale2 = ReadFloat(columns, i++, Scale);
			float x = ReadFloat(columns, i++, 0f);
			float y = ReadFloat(columns, i++, 0f);
			Position = new Vector3(x, y, 0f);
			// Each axis of the second position defaults to the first, so a row that ends after Y
			// puts the character at the same place on both screens.
			Position2 = new Vector3(ReadFloat(columns, i++, x), ReadFloat(columns, i++, y), 0f);
			// Flags are read as numbers: any nonzero value, such as 1 or 0.5, is true, and an
			// empty or non-numeric column is false.
			IsFrontEffectAttachCharacter = ReadFloat(columns, i++, 0f) != 0f;
			IsBackEffectAttachCharacter = ReadFloat(columns, i++, 0f) != 0f;
			IsBGCardShader = ReadFloat(columns, i++, 0f) != 0f;
			SpineCameraSize = ReadFloat(columns, i++, SpineCameraSize);
			ShaderAlphaBorder = ReadFloat(columns, i++, ShaderAlphaBorder);
			ShaderAlphaDevide = ReadFloat(columns, i++, ShaderAlphaDevide);
			// An empty name column counts as missing, so Name falls back to Id then as well.
			Name = i < columns.Length && columns[i].Length > 0 ? columns[i] : Id;
		}

		private static float ReadFloat(string[] columns, int index, float defaultValue)
		{
			float value;
			// The index check lets short rows end early without throwing, and InvariantCulture
			// keeps "1.5" parsing as 1.5 under any device locale.
			if (index < columns.Length && float.TryParse(columns[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return defaultValue;
		}
	}
}
