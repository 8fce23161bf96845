/*
 * Wraps the battle camera: Awake records its starting local pose. ShakeCamera returns a vfx that,
 * on each update after its delay, moves the camera randomly around a base position taken when
 * shaking starts, and then restores that position. ShakeComplete stops any shake at once as a vfx
 * of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// バトル画面のカメラ
/// 開始時の位置と向きを覚えておき、フィールド演出の後にそこへ戻す。揺れの演出を Vfx として作る。
/// </summary>
public class BattleCamera : MonoBehaviour
{
	/// <summary>カットイン用のカメラ (リザルト前に非表示にする)</summary>
	public Camera m_CutInCamera;

	private Camera _camera;

	/// <summary>揺れる前の位置 (揺れの基準)</summary>
	private Vector3 _shakeBasePos;

	/// <summary>揺れ中か</summary>
	private bool _isShaking;

	/// <summary>バトル用のカメラ</summary>
	public Camera Camera
	{
		get
		{
			if (_camera == null)
			{
				_camera = GetComponent<Camera>();
				if (_camera == null)
				{
					_camera = gameObject.AddComponent<Camera>();
				}
			}
			return _camera;
		}
	}

	/// <summary>バトル中のカメラのローカル座標</summary>
	public Vector3 BattleCameraPos { get; private set; }

	/// <summary>バトル中のカメラのローカル回転 (オイラー角)</summary>
	public Vector3 BattleCameraRot { get; private set; }

	private void Awake()
	{
		BattleCameraPos = Camera.transform.localPosition;
		BattleCameraRot = Camera.transform.localEulerAngles;
	}

	/// <summary>
	/// カメラを揺らす演出
	/// delay 秒待ってから time 秒の間、基準位置から amount 以内でずらし続ける
	/// </summary>
	public VfxBase ShakeCamera(Vector3 amount, float time = 0.5f, float delay = 0f)
	{
		return new ShakeVfx(this, amount, time, delay);
	}

	/// <summary>
	/// 揺れを止めて基準位置に戻す演出
	/// </summary>
	public VfxBase ShakeComplete()
	{
		return InstantVfx.Create(StopShake);
	}

	private void StartShake()
	{
		if (!_isShaking)
		{
			// The base is taken only on the first shake frame, so later frames and overlapping
			// shakes offset from the same resting spot instead of drifting.
			_shakeBasePos = Camera.transform.localPosition;
			_isShaking = true;
		}
	}

	private void Shake(Vector3 amount)
	{
		// Each axis moves by a uniform amount in [-amount, amount]; amount (0.2, 0.1, 0) keeps x
		// within ±0.2, y within ±0.1 and z fixed.
		var offset = new Vector3(
			amount.x * (Random.value * 2f - 1f),
			amount.y * (Random.value * 2f - 1f),
			amount.z * (Random.value * 2f - 1f));
		Camera.transform.localPosition = _shakeBasePos + offset;
	}

	private void StopShake()
	{
		if (!_isShaking)
		{
			return;
		}
		_isShaking = false;
		// Unity's overloaded null check: the position is restored only while this component has
		// not been destroyed.
		if (this != null)
		{
			Camera.transform.localPosition = _shakeBasePos;
		}
	}

	/// <summary>
	/// 揺れの演出 (フレームごとに位置をずらし、時間が来たら基準位置に戻して終わる)
	/// </summary>
	private class ShakeVfx : VfxBase
	{
		private readonly BattleCamera _owner;
		private readonly Vector3 _amount;
		private readonly float _time;
		private readonly float _delay;

		public ShakeVfx(BattleCamera owner, Vector3 amount, float time, float delay)
		{
			_owner = owner;
			_amount = amount;
			_time = time;
			_delay = delay;
		}

		public override void Play()
		{
			base.Play();
			// && binds before ||: the vfx ends at once when it has no owner, or when both time and
			// delay are zero or less.
			if (_owner == null || _time <= 0f && _delay <= 0f)
			{
				IsEnd = true;
			}
		}

		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
			base.Update(dt, effectVfxList);
			if (IsEnd || ElapsedTime < _delay)
			{
				return;
			}
			// With delay 0.2 and time 0.5, updates before 0.2 s do nothing, those up to 0.7 s
			// shake, and the first update at 0.7 s or later restores the camera and ends.
			if (ElapsedTime >= _delay + _time)
			{
				_owner.StopShake();
				IsEnd = true;
				return;
			}
			_owner.StartShake();
			_owner.Shake(_amount);
		}
	}
}
