/*
 * A reusable effect object. The Play variants first set a position, rotation, follow target or
 * look-at target, then show the object, restart every child particle system and, when an SE path
 * was given, start the attached CriAtomSource. IsOn marks the effect as in use until Stop or Off.
 * IsPlay reports whether any particle is still alive, so the end can be detected after FadeOut.
 * While on, LateUpdate keeps the effect on its followed object and turned toward its look-at
 * target.
 */
using CriWare;
using UnityEngine;

/// <summary>
/// EffectMgr が種類ごとに持つ使い回しのエフェクト
/// 再生で表示してパーティクルを流し、パーティクルが消えると再生終了 (EffectMgr が非表示に戻す)。
/// バフ系は追従するオブジェクトの位置に毎フレーム合わせる。
/// </summary>
public class Effect : MonoBehaviour
{
	private EffectMgr.EffectType _type = EffectMgr.EffectType.NONE;
	private string _sePath = "";
	private bool _isFollowScale;
	private bool _isOn;

	/// <summary>追従するオブジェクト (バフ、ボタンの上のエフェクト)</summary>
	private GameObject _chaseObj;

	/// <summary>向き続ける先 (オブジェクトかカメラ)</summary>
	private Transform _lookAtTarget;

	/// <summary>
	/// 初期化 (インスタンスのオブジェクトを渡す)
	/// </summary>
	public void Init(EffectMgr.EffectType type, GameObject obj, string sePath, bool isFollowScale)
	{
		_type = type;
		// A null path is stored as empty, so Play's IsNullOrEmpty check skips sound for both.
		_sePath = sePath ?? "";
		_isFollowScale = isFollowScale;
		_isOn = false;
	}

	/// <summary>
	/// 初期化 (isHide なら再生まで非表示にする。SE なし、拡大縮小は追わない が既定)
	/// </summary>
	public void Init(EffectMgr.EffectType type, bool isHide, string sePath = "", bool isFollowScale = false)
	{
		Init(type, gameObject, sePath, isFollowScale);
		if (isHide)
		{
			gameObject.SetActive(false);
		}
	}

	public EffectMgr.EffectType GetEffectType()
	{
		return _type;
	}

	/// <summary>再生のために使われているか (止めるか、再生が終わるまで)</summary>
	public bool IsOn()
	{
		return _isOn;
	}

	/// <summary>パーティクルがまだ残っているか</summary>
	public bool IsPlay()
	{
		// Passing true includes inactive children. IsAlive(true) also checks each system's child
		// systems. With no particle systems at all this returns false.
		foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>(true))
		{
			if (particleSystem.IsAlive(true))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>使用中を解く (非表示は EffectMgr が行う)</summary>
	public void Off()
	{
		_isOn = false;
		_chaseObj = null;
		_lookAtTarget = null;
	}

	public GameObject GetGameObjIns()
	{
		return gameObject;
	}

	public GameObject GetChaseObjIns()
	{
		return _chaseObj;
	}

	/// <summary>その場で再生</summary>
	public void Play()
	{
		gameObject.SetActive(true);
		_isOn = true;
		foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>(true))
		{
			// Play(false) starts only the system itself. The loop already visits every descendant,
			// so cascading would be redundant.
			particleSystem.Play(false);
		}
		if (!string.IsNullOrEmpty(_sePath))
		{
			var source = GetComponent<CriAtomSource>();
			if (source != null)
			{
				source.Play();
			}
		}
	}

	public void Play(float posX, float posY, float posZ)
	{
		transform.position = new Vector3(posX, posY, posZ);
		Play();
	}

	public void Play(Vector3 pos, Quaternion rot)
	{
		transform.position = pos;
		transform.rotation = rot;
		Play();
	}

	/// <summary>pos で再生し、obj があればその後 obj に追従する</summary>
	public void Play(Vector3 pos, GameObject obj)
	{
		transform.position = pos;
		// A null obj means no following: LateUpdate only moves the effect while _chaseObj is
		// non-null.
		_chaseObj = obj;
		Play();
	}

	/// <summary>obj に追従して再生 (止めるまで続く)</summary>
	public void PlayBuff(GameObject obj)
	{
		_chaseObj = obj;
		if (obj != null)
		{
			transform.position = obj.transform.position;
		}
		Play();
	}

	public void StopBuff()
	{
		Stop();
	}

	/// <summary>fromObject の位置から toObject を向いて再生</summary>
	public void StartLookAtEffect(GameObject fromObject, GameObject toObject)
	{
		// fromObject must be non-null. A null toObject leaves the rotation unchanged, both here
		// and in LateUpdate.
		transform.position = fromObject.transform.position;
		_lookAtTarget = toObject != null ? toObject.transform : null;
		LookAtTarget();
		Play();
	}

	/// <summary>fromObject の位置からカメラを向いて再生</summary>
	public void StartLookAtCameraEffect(GameObject fromObject, Camera toCamera)
	{
		transform.position = fromObject.transform.position;
		_lookAtTarget = toCamera != null ? toCamera.transform : null;
		LookAtTarget();
		Play();
	}

	/// <summary>すぐに止めて非表示にする</summary>
	public void Stop()
	{
		foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>(true))
		{
			// StopEmittingAndClear removes live particles at once, so IsPlay turns false
			// immediately. FadeOut uses StopEmitting, which lets existing particles finish their
			// lifetimes.
			particleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
		}
		var source = GetComponent<CriAtomSource>();
		if (source != null)
		{
			source.Stop();
		}
		Off();
		gameObject.SetActive(false);
	}

	/// <summary>表示して放出を始める</summary>
	public void FadeIn()
	{
		gameObject.SetActive(true);
		// Unlike Play, this neither restarts the particle systems nor starts the sound.
		_isOn = true;
	}

	/// <summary>放出だけ止め、残ったパーティクルが消えたら再生終了になる</summary>
	public void FadeOut()
	{
		foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>(true))
		{
			particleSystem.Stop(false, ParticleSystemStopBehavior.StopEmitting);
		}
	}

	/// <summary>パーティクルの色を変える</summary>
	public void ChangeParticleColor(Color color)
	{
		MotionUtils.ChangeParticleSystemColor(gameObject, color, null);
	}

	private void LookAtTarget()
	{
		if (_lookAtTarget != null)
		{
			transform.LookAt(_lookAtTarget);
		}
	}

	/// <summary>
	/// Running in LateUpdate places the effect after the followed object's Update moves for the
	/// frame.
	/// </summary>
	private void LateUpdate()
	{
		if (!_isOn)
		{
			return;
		}
		if (_chaseObj != null)
		{
			transform.position = _chaseObj.transform.position;
			if (_isFollowScale)
			{
				// lossyScale is the target's world scale, copied into this object's local scale.
				transform.localScale = _chaseObj.transform.lossyScale;
			}
		}
		LookAtTarget();
	}
}
