/*
 * Static helpers for motion and object setup: points sampled along quadratic and cubic Bezier
 * curves, easing of a 0 to 1 progress value, a unit direction from a degree angle, a decimal digit
 * count, and a layer or particle start colour applied to an object and everything under it. The
 * methods share no state and need no call order; each works only on its arguments.
 */
using System;
using UnityEngine;

/// <summary>
/// 動きの計算の共通処理 (ベジェ曲線、イージング、角度からの方向) とオブジェクトの一括設定
/// </summary>
public static class MotionUtils
{
	/// <summary>
	/// GetEase で使うイージングの種類
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInExpo,
		easeOutExpo,
	}

	/// <summary>
	/// オブジェクトとその子すべてのレイヤーを設定する
	/// </summary>
	public static void SetLayerAll(GameObject obj, int layer)
	{
		if (obj == null)
		{
			return;
		}
		obj.layer = layer;
		// Recursion reaches grandchildren too, so the whole hierarchy gets the layer.
		foreach (Transform child in obj.transform)
		{
			SetLayerAll(child.gameObject, layer);
		}
	}

	/// <summary>
	/// 2次ベジェ曲線上の点を始点から終点まで divideCount 個 (両端を含む) 求める
	/// </summary>
	public static Vector3[] GetBezierQuad(Vector3 start, Vector3 control, Vector3 end, int divideCount = 10)
	{
		// Two points at least keep count - 1 from being zero; with 10, t runs 0, 1/9, ..., 1, so
		// both ends are exact.
		int count = Mathf.Max(2, divideCount);
		var points = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			float t = (float)i / (count - 1);
			float u = 1f - t;
			// At t = 0.5 this gives start/4 + control/2 + end/4.
			points[i] = u * u * start + 2f * u * t * control + t * t * end;
		}
		return points;
	}

	/// <summary>
	/// 3次ベジェ曲線上の点を始点から終点まで divideCount 個 (両端を含む) 求める
	/// </summary>
	public static Vector3[] GetBezierCubic(Vector3 start, Vector3 control1, Vector3 control2, Vector3 end, int divideCount)
	{
		int count = Mathf.Max(2, divideCount);
		var points = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			float t = (float)i / (count - 1);
			float u = 1f - t;
			points[i] = u * u * u * start + 3f * u * u * t * control1 + 3f * u * t * t * control2 + t * t * t * end;
		}
		return points;
	}

	/// <summary>
	/// 角度 (度、x軸から反時計回り) の方向の長さ 1 のベクトル
	/// </summary>
	public static Vector2 GetPositionByAngle(float angle)
	{
		float rad = angle * Mathf.Deg2Rad;
		return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
	}

	/// <summary>
	/// t (0～1) をイージングした値
	/// </summary>
	public static float GetEase(float t, EaseType type)
	{
		// Clamping first keeps every curve inside 0 to 1.
		t = Mathf.Clamp01(t);
		switch (type)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return -t * (t - 2f);
			case EaseType.easeInOutQuad:
				// Both halves give 0.5 at t = 0.5, so the curve is continuous.
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeInExpo:
				// The formula alone gives about 0.001 at t = 0, so 0 is returned outright.
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			default:
				return t;
		}
	}

	/// <summary>
	/// 整数の桁数 (0 は 1 桁、符号は数えない)
	/// </summary>
	public static int GetDigit(int value)
	{
		// Math.Abs throws OverflowException for int.MinValue.
		value = Math.Abs(value);
		int digit = 1;
		while (value >= 10)
		{
			// 305 becomes 30, then 3, giving 3 digits.
			value /= 10;
			digit++;
		}
		return digit;
	}

	/// <summary>
	/// オブジェクト以下のすべてのパーティクルの開始色を変える。onChange があれば各パーティクルにも呼ぶ。
	/// </summary>
	public static void ChangeParticleSystemColor(GameObject root, Color color, Action<ParticleSystem> onChange)
	{
		if (root == null)
		{
			return;
		}
		// The true argument includes inactive children.
		foreach (var particleSystem in root.GetComponentsInChildren<ParticleSystem>(true))
		{
			// Setting startColor on this module value changes the particle system itself.
			var main = particleSystem.main;
			main.startColor = color;
			if (onChange != null)
			{
				onChange(particleSystem);
			}
		}
	}
}
