/*
 * Holds the constants and index math shared by the player hand calculators. The index rate runs
 * left to right, so index 0 gets 0 and the last card gets 1. CalcParam eases that rate into t2,
 * and t3 is inverted compared with the enemy side: 1 for t2 at 0.5 and 0 at either end.
 */
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// プレイヤーの手札の位置計算クラスの共通処理を扱うクラス
/// </summary>
public abstract class HandTRSCalculatorBasePlayer : HandTRSCalculatorBase
{
	// 非ズーム時の位置・拡縮値
	protected const float HIDE_POS_Z = 0f; // UnfocusのZ座標
	protected static readonly Vector3 CARD_ROT = new Vector3(0f, -5f, 0f); // カード自体の回転

	protected static readonly Vector3 HIDE_SCALE = new Vector3(0.7f, 0.7f, 0.7f); // unfocus時の拡縮

	protected const float HIDE_POS_Y       = 40f; // UnfocusのY座標（通常）
	protected const float HIDE_POS_Y_WATCH = 23f; // UnfocusのY座標（観戦）

	// ズーム時の位置・拡縮値
	protected const float ZOOM_POS_Z = -30f; // focus時のZ座標

	protected static readonly Vector3 ZOOM_SCALE       = new Vector3(1.2f, 1.2f, 1.2f); // focus時の拡縮（扇状）
	protected static readonly Vector3 ZOOM_SCALE_WATCH = new Vector3(1.1f, 1.1f, 1.1f); // focus時の拡縮（扇状）

	public HandTRSCalculatorBasePlayer(Vector3 handPos) : base(handPos) {}

	protected float CalcHandIndexRate(int handMax, int handIndex)
	{
		if (handMax > 1)
		{
			// Example: handMax 5, index 1 gives 1/4 = 0.25; handMax of 1 or less gives 0, which
			// also avoids dividing by zero.
			return (float) handIndex / (handMax - 1);
		}
		return 0f;
	}
	
	protected void CalcParam(int handMax, int handIndex, ref float retRateLtoR, ref float retT2, ref float retT3)
	{
		retRateLtoR = CalcHandIndexRate(handMax, handIndex);
		if (retRateLtoR < 0.5f)
		{
			retT2 = MotionUtils.GetEase(retRateLtoR * 2f, MotionUtils.EaseType.easeOutQuad) * 0.5f;
		}
		else
		{
			// Both halves use easeOutQuad here, unlike the enemy version, which uses easeInQuad
			// for the upper half.
			retT2 = MotionUtils.GetEase(retRateLtoR * 2f - 1f, MotionUtils.EaseType.easeOutQuad) * 0.5f + 0.5f;
		}
		// Example: t2 0.5 gives 1, t2 0 or 1 gives 0; the fan uses this to lift middle cards
		// highest.
		retT3 = 1f - (Mathf.Abs(retT2 - 0.5f) * 2f);
	}
}
