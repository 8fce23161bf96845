/*
 * Holds the constants and index math shared by the enemy hand calculators. The index rate runs
 * right to left, so index 0 gets 1 and the last card gets 0. CalcParam eases that rate into t2 and
 * derives t3 from it. IsOpenCard turns on the open-card variants only in admin watch.
 */
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// 手札の位置計算クラスの共通処理を扱うクラス
/// </summary>
public abstract class HandTRSCalculatorBaseEnemy : HandTRSCalculatorBase
{
	// 非ズーム時の位置・拡縮値
	protected const float HIDE_POS_Z = 0f; // UnfocusのZ座標

	protected static readonly Vector3 HIDE_SCALE = new Vector3(0.7f, 0.7f, 0.7f); // unfocus時の拡縮

	protected const float HIDE_POS_Y   = -7.5f; // UnfocusのY座標

	protected float OPEN_NORMAL_POS_Y = -47.5f; // UnfocusのY座標
	protected float OPEN_ZOOM_POS_OFFSET_Y = -130f; // Unfocus、Focus共通で上がっている値
	
	// ズーム時の拡縮値
	protected static readonly Vector3 ZOOM_SCALE = new Vector3(1.1f, 1.1f, 1.1f); // focus時の拡縮
	
	// カード自体の回転
	protected static readonly Vector3 CARD_ROT = new Vector3(0f, 183f, 0f);

	protected float OPEN_ROT_Y	= -3f;

	public HandTRSCalculatorBaseEnemy(Vector3 handPos) : base(handPos) {}
	
	protected float CalcHandIndexRate(int handMax, int handIndex)
	{
		if (handMax > 1)
		{
			// Example: handMax 5, index 1 gives 1 - 1/4 = 0.75; a single card (or none) gives 0,
			// which also avoids dividing by zero.
			return 1f - ((float) handIndex / (handMax - 1));
		}
		return 0f;
	}

	protected void CalcParam(int handMax, int handIndex, ref float retRateRtoL, ref float retT2, ref float retT3)
	{
		retRateRtoL = CalcHandIndexRate(handMax, handIndex);
		if (retRateRtoL < 0.5f)
		{
			// t2 maps the first half of the rate through easeOutQuad into the lower half of 0..1
			// and the second half through easeInQuad into the upper half.
			retT2 = MotionUtils.GetEase(retRateRtoL * 2f, MotionUtils.EaseType.easeOutQuad) * 0.5f;
		}
		else
		{
			retT2 = MotionUtils.GetEase(retRateRtoL * 2f - 1f, MotionUtils.EaseType.easeInQuad) * 0.5f + 0.5f;
		}
		// t3 is the distance of t2 from the middle, doubled: t2 0.5 gives 0, t2 0 or 1 gives 1.
		retT3 = Mathf.Abs(retT2 - 0.5f) * 2f;
	}

	/// <summary>
	/// カードを表示するタイプかどうか (観戦・リプレイで使用される)
	/// </summary>
	/// <returns>表示タイプかどうか</returns>
	protected bool IsOpenCard()
	{
		if (GameMgr.GetIns().IsAdminWatch == false) return false;
		return true;
	}
}
