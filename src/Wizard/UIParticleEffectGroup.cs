/*
 * Shows effects in the UI by having a dedicated camera render them into a RenderTexture displayed
 * on a UITexture. Each effect is placed under a new holder beneath _effectParentRoot, at a
 * position built from the target UI object's chain of local positions. Initialize must supply the
 * UITexture before StartEffect or SetEffect, because both rebuild the texture and size from it.
 * Update recreates the texture when the front camera's pixel size changes, and it moves tracked
 * holders after their UI objects.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard;

namespace Wizard
{
	/// <summary>
	/// UI用でエフェクトを描画する仕組み
	/// </summary>
	public class UIParticleEffectGroup : MonoBehaviour
	{
		private struct AutoUpdateInfo
		{
			public AutoUpdateInfo(GameObject effect, GameObject parent)
			{
				this.Effect = effect;
				this.Parent = parent;
			}

			public GameObject Effect { get; private set; }
			public GameObject Parent { get; private set; }
		}

		//カメラ
		[SerializeField]
		private Camera _camera;
		//生成エフェクトの親
		[SerializeField]
		private GameObject _effectParentRoot;

		//レンダーテクスチャ
		private RenderTexture _renderTexture;

		//束ねるUITexture
		private UITexture _uiTexture;

		//横方向リサイズ検出用
		private int _saveScreenWidth;

		//縦方向リサイズ検出用
		private int _saveScreenHeight;

		/// <summary>
		/// カラーが焼き付いてしまわないシェーダー
		/// </summary>
		private const string SHADER_NAME = "Dortedor/UI/Transparent ColoredAdd";

		/// <summary>
		/// レンダーテクスチャの基準サイズ
		/// </summary>
		private const float RENDER_TEXTURE_BASE_SIZE = 2048f;

		/// <summary>
		/// Transformを上書きして親子関連付けを行う
		/// </summary>
		/// <returns>生成したGameObject</returns>
		private GameObject CreateParent()
		{
			// The holder sits at the root's origin with unit scale and takes this group's layer,
			// which the effects are later given too.
			GameObject obj = new GameObject();
			Transform trans = obj.transform;
			trans.parent = _effectParentRoot.transform;
			trans.localPosition = Vector3.zero;
			trans.localScale = Vector3.one;
			obj.layer = this.gameObject.layer;
			return obj;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="uiTexture"></param>
		public void Initialize(UITexture uiTexture)
		{
			_uiTexture = uiTexture;
		}

		/// <summary>
		/// エフェクトの再生位置を計算
		/// </summary>
		/// <returns></returns>
		Vector3 DecideEffectLocalPosition(GameObject target)
		{
			Vector3 result = Vector3.zero;

			while (target != null)
			{
				result += target.transform.localPosition;
				// The walk sums local positions up the hierarchy and stops once the parent holds a
				// Camera, so the camera's own position is not added. Parent rotation and scale are
				// ignored. For example, a button at (10,0,0) under a panel at (0,50,0) under the
				// camera gives (10,50,0).
				target = target.transform.parent.gameObject;

				if (target.GetComponent<Camera>() != null)
					break;
			}

			return result;
		}

		// 自動更新用リスト
		List<AutoUpdateInfo> _updateList = new List<AutoUpdateInfo>();

		/// <summary>
		/// エフェクトを開始する
		/// </summary>
		/// <param name="param"></param>
		public void StartEffect(Effect2dCreateParam param, bool isEnableUpdateReposition)
		{
			// The original UI parent is kept for tracking before param.Parent is pointed at the
			// new holder, ahead of creating the effect.
			GameObject effectParent = param.Parent;
			GameObject obj = CreateParent();
			obj.transform.localPosition = DecideEffectLocalPosition(param.Parent);
			obj.transform.localRotation = param.Parent.transform.localRotation;
			obj.transform.localScale = Vector3.one;
			param.Parent = obj;

			//エフェクト生成
			GameObject target = EffectUtility.CreateEffect2D(param);
			target.SetLayer(obj.layer, true);
			target.transform.localPosition = Vector3.zero;

			//共通設定
			SetEffectCommonSetting(target);
			target.SetActive(true);

			//追随有効なら
			if (isEnableUpdateReposition)
				_updateList.Add(new AutoUpdateInfo(obj, effectParent));
		}

		/// <summary>
		/// エフェクトを設定
		/// </summary>
		/// <param name="effect"></param>
		public void SetEffect(GameObject effect)
		{
			// Setting transform.parent keeps the world position, so the effect's old local
			// position is saved and re-applied under the holder.
			Vector3 localPosition = effect.transform.localPosition;

			GameObject obj = CreateParent();
			effect.transform.parent = obj.transform;
			effect.transform.localPosition = localPosition;
			effect.transform.localScale = Vector3.one;
			effect.SetLayer(obj.layer, true);

			//共通設定
			SetEffectCommonSetting(effect);
		}

		/// <summary>
		/// 共通設定
		/// </summary>
		private void SetEffectCommonSetting(GameObject effect)
		{
			// Each added effect rebuilds the render texture and resizes the UITexture.
			UpdateRenderTexture();
			UpdateUITextureSize(_uiTexture);
		}

		/// <summary>
		/// 毎フレーム更新
		/// </summary>
		void Update()
		{
			// The cached size from the last rebuild detects resolution changes, so the texture is
			// only rebuilt when the front camera's size differs.
			if (UIManager.GetInstance().FrontCameraPixelWidth != _saveScreenWidth || UIManager.GetInstance().FrontCameraPixelHeight != _saveScreenHeight)
			{
				UpdateRenderTexture();
				UpdateUITextureSize(_uiTexture);
			}

			//オートアップデート
			foreach (var info in _updateList)
				info.Effect.transform.localPosition = DecideEffectLocalPosition(info.Parent);
		}

		void UpdateRenderTexture()
		{
			//レンダーテクスチャを生成している場合
			if (_renderTexture != null)
				GameObject.Destroy(_renderTexture);

			//保存しておく
			_saveScreenWidth = UIManager.GetInstance().FrontCameraPixelWidth;
			_saveScreenHeight = UIManager.GetInstance().FrontCameraPixelHeight;

			float screenW = (float)UIManager.GetInstance().FrontCameraPixelWidth;
			float screenH = (float)UIManager.GetInstance().FrontCameraPixelHeight / screenW;

			// The width is fixed at 2048, and the height keeps the screen's aspect ratio. A
			// 1920x1080 camera gives 2048 by 1152 (2048 x 1080/1920), with no depth buffer.
			_renderTexture = new RenderTexture((int)RENDER_TEXTURE_BASE_SIZE, (int)(RENDER_TEXTURE_BASE_SIZE * screenH), 0);
			_renderTexture.name = "UIPG" + _uiTexture.name;
			_camera.targetTexture = _renderTexture;
			_uiTexture.mainTexture = _renderTexture;
		}
		/// <summary>
		/// UITextureサイズを画面サイズから割り出す
		/// </summary>
		/// <param name="uiTexture"></param>
		void UpdateUITextureSize(UITexture uiTexture)
		{
			Camera gameCamera = UIManager.GetInstance().FrontCamera;
			Vector3 uiTexturePosLeftTop = new Vector3(0f, 1f, 0f);//画面左上
			Vector3 uiTexturePosRightBottom = new Vector3(1f, 0f, 0f);//画面右下

			// The viewport's top-left (0,1) and bottom-right (1,0) corners are mapped to world
			// space, then into the UITexture's local space. The UITexture therefore spans the
			// whole front camera view in its own units.
			Vector3 localLeftTop = gameCamera.ViewportToWorldPoint(uiTexturePosLeftTop);
			Vector3 localRightBottom = gameCamera.ViewportToWorldPoint(uiTexturePosRightBottom);

			//FrontCameraのViewportに対してのpositionをUITextureのワールド空間に合わせる
			localLeftTop = uiTexture.transform.InverseTransformPoint(localLeftTop);
			localRightBottom = uiTexture.transform.InverseTransformPoint(localRightBottom);

			// Both sizes are truncated to whole units.
			uiTexture.width = (int)(localRightBottom.x - localLeftTop.x);
			uiTexture.height = (int)(localLeftTop.y - localRightBottom.y);
            uiTexture.shader = Shader.Find(SHADER_NAME);
        }

        public void OnBeforeDestroy()
        {
            // Called by UIParticleEffectManager.Remove before destroying the group, so the
            // UITexture stops referencing the render texture that OnDestroy releases.
            if (_uiTexture != null)
            {
                _uiTexture.mainTexture = null;
                _uiTexture = null;
            }
        }

		void OnDestroy()
		{
			if (_renderTexture != null)
				GameObject.Destroy(_renderTexture);
		}
	}
}
