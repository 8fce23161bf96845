using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// フォーマットの種類
	/// </summary>
	public enum Format
	{
		/// <summary>
		/// ローテーション
		/// </summary>
		Rotation = 0,
		/// <summary>
		/// アンリミテッド
		/// </summary>
		Unlimited = 1,
		Standard = Unlimited, UNLIMITED = Unlimited, Rotate = Rotation, TeinsiveRotated = Rotation, // other names callers use
		/// <summary>
		/// Max = 2 counts Rotation and Unlimited. None shares the value 2, so Format.None ==
		/// Format.Max. PreRotation, Sealed and MyRotation follow as 3, 4 and 5.
		/// </summary>
		Max = Unlimited + 1,
		/// <summary>
		/// 未定義
		/// </summary>
		None = Max,
		/// <summary>
		/// プレローテーション
		/// </summary>
		PreRotation = Max + 1,
		/// <summary>
		/// シールド
		/// </summary>
		Sealed = Max + 2,
		/// <summary>
		/// マイローテーション
		/// </summary>
		MyRotation = Max + 3,
		/// <summary>
		/// 2Pick
		/// </summary>
		TwoPick = 10,
		/// <summary>
		/// 英雄決戦
		/// </summary>
		Hof = 31,
		Windfall = 33,
		Avatar = 39,
		/// <summary>
		/// 全て
		/// </summary>
		All = 100,
		/// <summary>
		/// クロスオーバー
		/// </summary>
		Crossover = 104,
	}
}
