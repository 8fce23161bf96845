/*
 * Keeps one scene-wide instance that shows the home background and its particle effect.
 * ChangeMyPageBG reads the user's background settings, picks the id, and starts LoadBG. LoadBG
 * creates one effect per background type or reuses it from a cache. After a frame, it marks
 * loading done and reapplies visibility, so only the current type's effect is active. IsFinishLod
 * and IsFinishEffectLoading report when that work is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The background shared by the menu screens: the home background chosen in the user's settings
	/// (leader, one chosen, or one drawn from a list), its particle effect per background type, and
	/// the magic circle shown outside home.
	/// </summary>
	public class CommonBackGround : UIBase
	{
		public static CommonBackGround Instance { get; private set; }

		// 背景エフェクトのパス (背景種別ごと)
		private const string EFFECT_PATH = "Effect/MyPageBG/";
		private const string MAGIC_CIRCLE_NAME = "MagicCircle";

		private readonly Dictionary<MyPageDetail.BGType, ParticleSystem> _bgEffects = new Dictionary<MyPageDetail.BGType, ParticleSystem>();
		private GameObject _magicCircle;
		private bool _effectVisible = true;
		private bool _isLoadingEffect;

		// 表示中の背景種別とID
		public MyPageDetail.BGType BGType { get; private set; } = MyPageDetail.BGType.DefaultBG;
		public string BGId { get; private set; } = string.Empty;

		// 背景の読み込みが終わったか
		public bool IsFinishLod { get; private set; }

		public bool EffectVisible
		{
			get { return _effectVisible; }
			set
			{
				_effectVisible = value;
				foreach (ParticleSystem effect in _bgEffects.Values)
				{
					if (effect != null)
					{
						// Only the effect cached for the current BGType stays active, and only
						// while the flag is true; setting false hides them all.
						effect.gameObject.SetActive(value && _bgEffects[BGType] == effect);
					}
				}
			}
		}

		private void Awake()
		{
			// The instance is set in Awake; OnDestroy clears it only while it still points at this
			// object, so a newer instance is not dropped.
			Instance = this;
			_magicCircle = new GameObject(MAGIC_CIRCLE_NAME);
			_magicCircle.transform.parent = transform;
		}

		protected override void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Switches to the background of the user's home settings and loads its effect.
		/// </summary>
		public void ChangeMyPageBG()
		{
			MyPageBGInfo info = (Data.MyPage != null && Data.MyPage.data != null) ? Data.MyPage.data.BGInfo : null;
			if (info == null)
			{
				info = new MyPageBGInfo();
			}
			BGType = info.BGType;
			// RandomBG with an empty list falls back to info.Id. With three ids, Random.Range(0,
			// 3) yields 0, 1 or 2, since the upper bound is exclusive.
			if (BGType == MyPageDetail.BGType.RandomBG && info.RandomIdList.Count > 0)
			{
				BGId = info.RandomIdList[Random.Range(0, info.RandomIdList.Count)];
			}
			else
			{
				BGId = info.Id;
			}
			// Cleared before the coroutine starts, so readers see the load as pending until LoadBG
			// sets it again.
			IsFinishLod = false;
			StartCoroutine(LoadBG(BGType));
		}

		private IEnumerator LoadBG(MyPageDetail.BGType type)
		{
			_isLoadingEffect = true;
			ParticleSystem effect;
			// A cached effect whose object was destroyed compares equal to null in Unity, so it is
			// rebuilt rather than reused.
			if (!_bgEffects.TryGetValue(type, out effect) || effect == null)
			{
				GameObject prefab = Resources.Load<GameObject>(EFFECT_PATH + type);
				GameObject effectObject = prefab != null ? Instantiate(prefab) : new GameObject("BGEffect_" + type);
				effectObject.transform.parent = transform;
				effect = effectObject.GetComponent<ParticleSystem>() ?? effectObject.AddComponent<ParticleSystem>();
				if (effectObject.GetComponent<EffectSetUp>() == null)
				{
					effectObject.AddComponent<EffectSetUp>();
				}
				_bgEffects[type] = effect;
			}
			// Waits one frame before marking the load finished; reassigning EffectVisible then
			// hides the previous type's effect and shows the new one.
			yield return null;
			IsFinishLod = true;
			EffectVisible = _effectVisible;
			_isLoadingEffect = false;
		}

		// 背景エフェクトの読み込みが終わったか
		public bool IsFinishEffectLoading()
		{
			// While LoadBG runs, nothing counts as finished. Afterwards, only active effects whose
			// EffectSetUp has not finished hold it back, so hidden effects never block.
			if (_isLoadingEffect)
			{
				return false;
			}
			foreach (ParticleSystem effect in _bgEffects.Values)
			{
				EffectSetUp setUp = effect != null ? effect.GetComponent<EffectSetUp>() : null;
				if (setUp != null && effect.gameObject.activeInHierarchy && !setUp.isFinished)
				{
					return false;
				}
			}
			return true;
		}

		public ParticleSystem GetBgEffectNow(MyPageDetail.BGType type)
		{
			ParticleSystem effect;
			return _bgEffects.TryGetValue(type, out effect) ? effect : null;
		}

		// 魔法陣の表示切り替え (ホーム以外で表示)
		public void SetMagicCircle(bool isVisible)
		{
			if (_magicCircle != null)
			{
				_magicCircle.SetActive(isVisible);
			}
		}
	}
}
