/*
 * Drives the tree and particle visuals of one area-select background as chapters change.
 * OnChangeSelectChapter picks the blue, red or no-tree root and applies the chapter's extra
 * texture and effect, then records whether particles should run. CheckParticleActive restarts a
 * shared timer whenever that wish flips. Update then ramps every cached child ParticleSystem's
 * simulation speed over one second toward running or stopped. Awake must run first, since it hides
 * the red and no-tree roots and caches the particle systems that the ramp uses.
 */
using System;
using UnityEngine;

/// <summary>
/// AreaSelect背景エフェクト制御クラス
/// </summary>
public class AreaSelectEffectControlBackGroundId1 : AreaSelectEffectControlBase
{
	[SerializeField]
	private GameObject _treeRedRoot;

	[SerializeField]
	private GameObject _treeBlueRoot;

	[SerializeField]
	private GameObject _noneTreeRoot;

	/// <summary>
	/// Tracks which tree root is shown, so SetEffectColorIsBlue toggles the roots only when the
	/// requested colour differs from this value.
	/// </summary>
	private bool _isTreeBlue = true;

	//エフェクトを止める章(マップ上では13章)
	private const int PARTICLE_STOP_CHAPTER = 12;

	//青⇔赤がかわる章
	private const int YUAN_RED_CHANGE_CHAPTER = 5;

	//エクストラテクスチャがある章
	private const int EXTRA_TEXTURE_CHAPTER = 11;

	//エフェクトが止まるのにかかる時間
	private const float EFFECT_STOP_TIME = 1.0f;

	private ParticleSystem[] _allParticle;

	//パーティクル速度更新の有効無効
	private bool _isEnableParticleUpdate = false;

	//パーティクルがアクティブか
	private bool _isActiveParticle = false;

	//パーティクルがアクティブか 1フレーム前
	private bool _isActiveParticleOld = false;

	//パーティクル停止を調整するタイマー
	private float _particleStopTimer = 0.0f;

	//パーティクル停止を調整するタイマー保存用
	private float _particleTimerBefore = 0.0f;

	private void Awake()
	{
		//青ツリー、後退ツリーはすでに非アクティブだが赤ツリーだけアクティブになっているので非アクティブにする
		_treeRedRoot.SetActive(false);

		_noneTreeRoot.SetActive(false);

		// Cached once, so particle systems added under this object later are not touched by
		// SetParticleSpeed.
		_allParticle = GetComponentsInChildren<ParticleSystem>();
	}

	/// <summary>
	/// 章が切り替わったときに呼び出される
	/// </summary>
	public override void OnChangeSelectChapter(AreaSelectBG areaSelectBG, StorySectionData sectionData, int? sectionClassId, StoryChapterData chapterData, bool isFirstClear)
	{
		base.OnChangeSelectChapter(areaSelectBG, sectionData, sectionClassId, chapterData, isFirstClear);

		// Without an extra background, only section class 8 is handled, and it uses the chapter-5
		// red switch instead of chapter 11.
		if (!sectionData.IsExistExtraBackGround())
		{
			//エクストラ背景が登録されていない章セレクトは遠野章だけ処理をする
			if (sectionClassId == 8)
			{
				OnChangeSelectChapterYuan(areaSelectBG, sectionData, chapterData);
			}

			return;
		}

		int chapterNumber = int.Parse(chapterData.ChapterId);

		// Chapter 10 gives blue; chapter 11 and above give red.
		bool isBlue = chapterNumber < EXTRA_TEXTURE_CHAPTER;

		bool isNoneTree = sectionData.Id == 9003;

		SetEffectColorIsBlue(areaSelectBG, isBlue, isNoneTree, chapterNumber);

		_isEnableParticleUpdate = true;

		// Only chapter 12 stops the particles; any other chapter, including 13, runs them.
		_isActiveParticle = !(chapterNumber == PARTICLE_STOP_CHAPTER);

		CheckParticleActive();
	}

	private void SetEffectColorIsBlue(AreaSelectBG areaSelectBG, bool isBlue, bool isNoneTree, int chapterNumber)
	{
		if (isNoneTree)
		{
			_treeBlueRoot.SetActive(false);
			_treeRedRoot.SetActive(false);
		}
		else
		{
			if (_isTreeBlue != isBlue)
			{
				_isTreeBlue = isBlue;

				_treeBlueRoot.SetActive(isBlue);
				_treeRedRoot.SetActive(!isBlue);
			}
		}

		_noneTreeRoot.SetActive(isNoneTree);

		//エクストラテクスチャを適用
		areaSelectBG.SetExtraTexture(chapterNumber);

		areaSelectBG.SetExtraEffect(chapterNumber, false);
	}

	private void OnChangeSelectChapterYuan(AreaSelectBG areaSelectBG, StorySectionData sectionData, StoryChapterData chapterData)
	{
		int chapterNumber = int.Parse(chapterData.ChapterId);

		// Chapter 4 gives blue; chapter 5 and later give red.
		bool isBlue = chapterNumber < YUAN_RED_CHANGE_CHAPTER;

		bool isNoneTree = sectionData.Id == 9003;

		SetEffectColorIsBlue(areaSelectBG, isBlue, isNoneTree, chapterNumber);
	}

	public override void SetActiveBGEffect(bool effect)
	{
		base.SetActiveBGEffect(effect);

		CheckParticleActive();
	}

	/// <summary>
	/// パーティクルがアクティブ切り替わっていたらアクションを起こす
	/// </summary>
	private void CheckParticleActive()
	{
		if (_isActiveParticle != _isActiveParticleOld)
		{
			// Resetting the timer restarts the speed ramp from its beginning each time the
			// run/stop wish flips.
			_particleStopTimer = 0.0f;

			_isActiveParticleOld = _isActiveParticle;
		}

	}

	private void Update()
	{
		UpdateParticleSpeed();
	}

	/// <summary>
	/// パーティクルの速度を変える
	/// </summary>
	private void UpdateParticleSpeed()
	{
		if (_isEnableParticleUpdate == false)
		{
			return;
		}

		_particleStopTimer += Time.deltaTime;
		_particleStopTimer = Math.Min(_particleStopTimer, EFFECT_STOP_TIME);

		if (_particleStopTimer == _particleTimerBefore)
		{
			return;
		}

		// Example: when stopping with 0.25 s elapsed, the timer is 0.25 and the speed is 1 - 0.25
		// = 0.75. After one second the speed holds at 0, because the timer is clamped. When
		// running, the speed instead climbs from 0 to 1.
		float currentSpeed = _particleStopTimer / EFFECT_STOP_TIME;

		if (!_isActiveParticle)
		{
			currentSpeed = 1.0f - currentSpeed;
		}

		SetParticleSpeed(currentSpeed);
	}

	/// <summary>
	/// パーティクルスピードを設定する
	/// </summary>
	private void SetParticleSpeed(float speed)
	{
		foreach (ParticleSystem p in _allParticle)
		{
			ParticleSystem.MainModule main = p.main;

			// simulationSpeed scales how fast each system advances; a value of 0 freezes the
			// particles in place rather than clearing them.
			main.simulationSpeed = speed;
		}
	}
}
