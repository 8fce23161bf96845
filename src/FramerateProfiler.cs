/*
 * Measures average frames per second over windows of at least five seconds of real time, which is
 * not affected by time scale. Init marks the start, and Update is then called repeatedly. Once
 * five or more seconds have passed, Update divides frames drawn by seconds elapsed and starts a
 * new window. Fps stays null until the first window completes.
 */
using UnityEngine;

/// <summary>
/// フレームレートを測定します。
/// </summary>
class FramerateProfiler
{
	/// <summary>
	/// 直近5秒間に描画した平均フレーム数。
	/// </summary>
	public float? Fps
	{
		get
		{
			if (_hasValue)
				return _fps;
			else
				return null;
		}
	}

	/// <summary>
	/// 計測を初期化します。
	/// </summary>
	public void Init()
	{
		_lastTime = Time.realtimeSinceStartup;
		_lastFrame = Time.frameCount;
		_fps = FPS_GOOD;
	}

	/// <summary>
	/// フレームレートを測定します。
	/// </summary>
	public void Update()
	{
		var nowTime = Time.realtimeSinceStartup;
		var deltaTime = nowTime - _lastTime;

		if (deltaTime >= MEASURE_RANGE)
		{
			var nowFrame = Time.frameCount;
			var deltaFrame = nowFrame - _lastFrame;
			// Example: 150 frames over 5.0 s gives 30, while a late call at 6.0 s with 150 frames
			// gives 25.
			_fps = deltaFrame / deltaTime;
			_lastTime = nowTime;
			_lastFrame = Time.frameCount;
			_hasValue = true;
		}
	}

	/// <summary>フレームレートの測定期間。</summary>
	private const float MEASURE_RANGE = 5f;
	/// <summary>30fps以上が出ていれば十分程度。</summary>
	public const int FPS_GOOD = 30;
	/// <summary>20fpsを下回っていてはまずいのではないか。</summary>
	public const int FPS_BAD = 20;

	/// <summary>最後に計測した時間。</summary>
	private float _lastTime;
	/// <summary>最後に計測したフレーム数。</summary>
	private int _lastFrame;
	/// <summary>直近5秒間に描画した平均フレーム数。</summary>
	private float _fps;
	/// <summary>測定が行われたかどうか。</summary>
	private bool _hasValue;
}
