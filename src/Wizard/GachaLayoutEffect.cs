/*
 * Shows a pack's layout effect under _effectRoot. Setup ignores calls made while an earlier setup
 * is still running, destroys the last finished effect and sets the stencil mask material when
 * stencil is positive. It then runs SetupEffect on UIManager's instance. SetupEffect loads the
 * effect asset and creates the effect inactive. After its materials are set, it activates the
 * effect, applies stencil-only sorting and shader, and undoes the root's x scale on child
 * positions before clearing the busy flag.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	public class GachaLayoutEffect : MonoBehaviour
	{
		[SerializeField]
		private GameObject _effectRoot;
		[SerializeField]
		private UITexture _maskTexture;

		private bool _isCompleteSetup;
		private bool _isChangingPack;
		private GameObject _effectObj;
		private const int EFFECT_SORTING_ORDER = 1;

		public void Setup(string effectName, int stencil, List<string> resourceList)
		{
			// _isChangingPack stays true until SetupEffect finishes, so a pack change requested
			// during loading is dropped rather than queued.
			if (_isChangingPack)
			{
				return;
			}

			_isChangingPack = true;

			// 前のパックからエフェクトがあれば消してLoad済みフラグをなしに上書き
			if (_isCompleteSetup)
			{
				Destroy(_effectObj);
				_effectObj = null;
				_isCompleteSetup = false;
			}

			if (stencil > 0)
			{
				// マスクありならステンシルテクスチャのマスク番号書き換え
				SetupStencilMaskMaterial(stencil);
			}
			// マスクなし（設定済みならば）の場合は復帰をしないので表示方法を書き換えたりは無し

			// 子コルーチンでエフェクトセットアップ
			UIManager.GetInstance().StartCoroutine(SetupEffect(effectName, stencil, resourceList));
		}

		private void SetupStencilMaskMaterial(int stencil)
		{
			_maskTexture.material = MaterialDefine.CreateNguiStencilMaskMaterial(stencil);
		}

		private IEnumerator SetupEffect(string effectName, int stencil, List<string> resourceList)
		{
			bool isCompleteMaterialSet = false;

			List<string> effectAssets = new List<string>
			{
				ResourcesManager.GetAssetTypePath(effectName, ResourcesManager.AssetLoadPathType.Effect2D)
			};

			yield return ResourcesManager.LoadAssetGroup(effectAssets, () =>
			{
				// Loaded paths are appended to the caller's list, the same list passed below as
				// UnloadAssetList.
				resourceList.AddRange(effectAssets);
			});

			_effectObj = EffectUtility.CreateEffect2D(new Effect2dCreateParam()
			{
				Parent = _effectRoot,
				EffectName = effectName,
				ColorCode = null,
				InitActive = false,
				MaterialSetEndCallback = () =>
				{
					// 初期化完了
					isCompleteMaterialSet = true;
				},
				UnloadAssetList = resourceList
			});

			while (!isCompleteMaterialSet)
			{
				yield return null;
			}

			_effectObj.SetActive(true);

			if (stencil > 0)
			{
				foreach (var effect in _effectObj.GetComponentsInChildren<ParticleSystemRenderer>())
				{
					effect.sortingOrder = EFFECT_SORTING_ORDER;
					// Each particle renderer gets its own material copy, so later shader changes
					// stay on these copies.
					effect.material = new Material(effect.material);
				}

				// specへと依存しないようマスクオーバーライドシェーダーに変更
				GameMgr.GetIns().GetEffectMgr().ChangeMaskShader(_effectObj, stencil);
			}

			// エフェクトのスケールの影響を受けないように座標書き換え
			var localScaleX = 1 / _effectObj.transform.localScale.x;
			foreach (var child in _effectObj.GetComponentsInChildren<Transform>())
			{
				var pos = child.localPosition;
				pos *= localScaleX;
				child.localPosition = pos;
			}

			_effectObj.SetLayer(gameObject.layer);

			_isCompleteSetup = true;
			_isChangingPack = false;
		}
	}
}
