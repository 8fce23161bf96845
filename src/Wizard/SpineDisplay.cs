/*
 * Shows a Spine character that a camera renders into a RenderTexture, which an NGUI UITexture then
 * displays, with a stencil mask limiting where it appears. Initialize must run first. It stores
 * the texture and camera, builds a masked SpriteRenderer, places the Spine prefab under this
 * object, creates the RenderTexture and sizes the UITexture. StartMotion and IsPlaying act on
 * every Animator under the prefab. Update resizes the UITexture when the front camera's pixel size
 * changes, and OnDestroy frees the RenderTexture and every material in the shared list.
 */
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using Spine.Unity;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class SpineDisplay : MonoBehaviour
    {
        // Animation用のTransform名
        // ※この名前の中にSpineのPrefabを入れる
        private const string ANIMATION_TRANSFORM_NAME = "AnimationTransform";

        // マスク用マテリアル
        private const string MASK_MATERIAL = "mt_encampment_mask";

        // Stencilの値
        // ※ロビーの体力ゲージのStencilの値
        private const int STENCIL_VALUE = 3;

        // RenderTextureのサイズ設定を有効にするかどうか
        [SerializeField] private bool _isEnableRenderTextureSizeSetting = false;
        // 生成した立ち絵データ ※表示用に出力
        private GameObject _spineObject = null;
        // キャラクターのAnimationComponent
        private Animator[] _animators = null;
        // 生成したマテリアルリスト
        private List<Material> _materialList = new List<Material>();
        // アスペクト比を固定する(スマホでの表示)
        [SerializeField] private bool _isEnableAspectFix = true;
        // UITextureの向けのRenderTextureのサイズ
        [SerializeField] private int _renderTextureSize = 2048;
        // スマホ用のRenderTextureのサイズ
        [SerializeField] private int _renderTextureMobileSize = 1024;
        /// <summary>
        /// The serialized _renderTextureSize is used only when the size setting is enabled;
        /// otherwise the fixed 2048 base applies, so editing the field alone changes nothing.
        /// </summary>
        private float RenderTextureSize {
            get {
                if(_isEnableRenderTextureSizeSetting) return _renderTextureSize;
                return RENDER_TEXTURE_BASE_SIZE_DEFAULT;
            }
        }
        // 画面サイズ計算用
        private int _saveScreenWidth = 0;
        private int _saveScreenHeight = 0;

        // RenderTexture
        private RenderTexture _renderTexture =  null;

        // 出力先のUITexture
        private UITexture _uiTexture;

        // 出力先のカメラ
        private Camera _camera;

        // ベースのサイズ
        private const float RENDER_TEXTURE_BASE_SIZE_DEFAULT = 2048.0f;

        // アスペクト比
        private const float ASPECT_RATIO = 0.5625f;

        // アスペクト比(逆数)
        private const float ASPECT_RATIO_REVERSE = 1.7777778f;

        // 読み込みパス取得
        public List<string> GetLoadPath(string path, bool fetch) {
            // Lists the same three assets, in the same order, that Initialize loads with fetch set
            // to true: the Spine prefab, the mask material and the mask texture.
            return new List<string>() {
                ResourcesManager.GetAssetTypePath(path, ResourcesManager.AssetLoadPathType.UISpine, fetch),
                ResourcesManager.GetAssetTypePath(MASK_MATERIAL, ResourcesManager.AssetLoadPathType.ClassCharaMaterial, fetch),
                ResourcesManager.GetAssetTypePath(MaskTextureName(), ResourcesManager.AssetLoadPathType.ClassCharaTexture, fetch),
            };
        }

        public void Initialize(string path, UITexture texture, Camera camera) {

            _uiTexture = texture;
            _camera = camera;

            // The mask sprite on this object gets a copy of the mask material with _Stencil 3, the
            // same value later written into the Spine mesh materials, so both use one stencil
            // reference.
            SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            var maskMaterial =
                new Material(ResourcesManager.LoadObject<Material>(
                    ResourcesManager.GetAssetTypePath(MASK_MATERIAL, ResourcesManager.AssetLoadPathType.ClassCharaMaterial,
                        true), true));
            maskMaterial.SetInt("_Stencil", STENCIL_VALUE);
            // The renderer's current material is recorded before it is replaced, so OnDestroy
            // destroys it along with the mask copy.
            _materialList.Add(spriteRenderer.material);
            spriteRenderer.material = maskMaterial;
            _materialList.Add(maskMaterial);
            spriteRenderer.sprite =
                ResourcesManager.LoadObject<Sprite>(
                    ResourcesManager.GetAssetTypePath(MaskTextureName(),
                        ResourcesManager.AssetLoadPathType.ClassCharaTexture, true), true);
            
            var obj = ResourcesManager.LoadObject<GameObject>(ResourcesManager.GetAssetTypePath(path, ResourcesManager.AssetLoadPathType.UISpine, true), true);
            _spineObject = Object.Instantiate(obj) as GameObject;
            
            // GameObjectの階層情報のInstantiateで狂ってしまう対策
            MotionUtils.SetLayerAll(_spineObject, gameObject.layer);
            
            var spineObjectTransform = _spineObject.transform;
            // Parenting and then resetting local position, scale and rotation put the prefab
            // exactly at this object's origin, whatever transform values the prefab had.
            spineObjectTransform.parent        = transform;
            spineObjectTransform.localPosition = Vector3.zero;
            spineObjectTransform.localScale    = Vector3.one;
            spineObjectTransform.localEulerAngles = Vector3.zero;
            
            // The prefab must contain a SkeletonMecanim with a MeshRenderer on the same object;
            // the stencil is applied to that mesh only.
            var spineMesh = spineObjectTransform.GetComponentInChildren<SkeletonMecanim>().GetComponent<MeshRenderer>();
            
            // Animation一覧を回す
            _animators = spineObjectTransform.GetComponentsInChildren<Animator>();
            foreach (var t in _animators) {
                t.speed = 1.0f;
            }
            StartMotion("NONE");

            SetMaterialInfo(spineMesh, STENCIL_VALUE);
            
            // The camera and UITexture stored above must already be set, since CreateRenderTexture
            // binds the new texture to both.
            CreateRenderTexture();
            UpdateUITextureSize(_uiTexture);
        }

        /// <summary>
        /// アニメーション再生
        /// </summary>
        public void StartMotion(string motionName) {
            foreach (var t in _animators) {
                t.SetTrigger(motionName);
            }
        }

        public bool IsPlaying()
        {
            foreach (var t in _animators) {
                // Only layer 0 is checked: the character counts as playing while any Animator's
                // current state is below normalizedTime 1. With no Animators the result is false.
                if (t.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// RenderTexture作成
        /// </summary>
        private void CreateRenderTexture() {
            // A texture is built at most once per component; later calls keep the existing one.
            if(_renderTexture != null) return;
            if(_isEnableAspectFix) {
                // With aspect fixing on and the default size, this gives 2048 by 1152 (2048 ×
                // 0.5625); otherwise it gives a 2048 square. The depth buffer is 0 bits.
                _renderTexture = new RenderTexture((int)RenderTextureSize, (int)(RenderTextureSize * ASPECT_RATIO), 0);
            } else {
                _renderTexture = new RenderTexture((int)RenderTextureSize, (int)RenderTextureSize, 0);
            }
            _renderTexture.name = "SpineDisplay";

            _camera.targetTexture = _renderTexture;
            _uiTexture.mainTexture = _renderTexture;
        }

        /// <summary>
        /// The RenderTexture is released before it is destroyed. Then every recorded material,
        /// originals and copies alike, is destroyed and the list is cleared.
        /// </summary>
        private void OnDestroy() {
            if(_renderTexture != null) {
                _renderTexture.Release();
                Destroy(_renderTexture);
                _renderTexture = null;
            }

            foreach(var material in _materialList) {
                Destroy(material);
            }
            _materialList.Clear();
        }

        /// <summary>
        /// マスク用Textureの名前を返す
        /// </summary>
        private string MaskTextureName() {
            return "tx_encampment_mask";
        }

        /// <summary>
        /// Update
        /// </summary>
        private void Update() {
            // Resizing is skipped until Initialize has supplied a camera and a UITexture.
            if(_camera == null || _uiTexture == null) return;

            if(UIManager.GetInstance().FrontCameraPixelWidth != _saveScreenWidth ||
               UIManager.GetInstance().FrontCameraPixelHeight != _saveScreenHeight)
                UpdateUITextureSize(_uiTexture);
        }

        /// <summary>
        /// 立ち絵が表示されるサイズの計算
        /// </summary>
        private void UpdateUITextureSize(UITexture uiTexture) {
            var frontCamera = UIManager.GetInstance().FrontCamera;
            var beforeScale = uiTexture.transform.localScale;
            // The scale is set to one for a moment so InverseTransformPoint returns the viewport
            // corners in the UITexture's unscaled local units; the old scale is restored right
            // after.
            uiTexture.transform.localScale = Vector3.one;
            _saveScreenWidth = UIManager.GetInstance().FrontCameraPixelWidth;
            _saveScreenHeight = UIManager.GetInstance().FrontCameraPixelHeight;
            var defaultTopPos = new Vector3(0f, 1f, 0f);
            var defaultLeftPos = new Vector3(1f, 0f, 0f);
            // Viewport (0,1) is the top-left corner and (1,0) the bottom-right, so their local x
            // difference is the screen width and their y difference is the screen height.
            var topPos = frontCamera.ViewportToWorldPoint(defaultTopPos);
            var leftPos = frontCamera.ViewportToWorldPoint(defaultLeftPos);
            var worldTopPos = uiTexture.transform.InverseTransformPoint(topPos);
            var worldLeftPos = uiTexture.transform.InverseTransformPoint(leftPos);
            // UITextureの倍率を戻す
            uiTexture.transform.localScale = beforeScale;

            // アスペクト比を計算
            var aspectRatio = ASPECT_RATIO;
            var pixelHeight = frontCamera.pixelHeight;
            var pixelWidth = frontCamera.pixelWidth;
            // Fits a 16:9 box to the screen. For 2400×1080, 1080/2400 = 0.45 is below 0.5625, so
            // the width spans the screen and height = width × 0.5625. For 1920×1080 the ratio
            // equals 0.5625, so the else branch fits the height and sets width = height × 16/9.
            if(pixelHeight / (float)pixelWidth < aspectRatio) {
                var width = worldLeftPos.x - worldTopPos.x;
                var height = width * aspectRatio;
                uiTexture.width = (int)width;
                uiTexture.height = (int)height;
            } else  {
                var height = worldTopPos.y - worldLeftPos.y;
                var width = height * ASPECT_RATIO_REVERSE;
                uiTexture.width = (int)width;
                uiTexture.height = (int)height;
            }
        }

        private void SetMaterialInfo(MeshRenderer meshRenderer, int stencil) {
            // Copies the first material with the given stencil and records both the original and
            // the copy. The loop then copies any other slot whose _Stencil differs, leaving null
            // and matching slots untouched.
            Material mat = new Material(meshRenderer.material);
            mat.SetInt("_Stencil", stencil);
            _materialList.Add(meshRenderer.material);
            meshRenderer.material = mat;
            _materialList.Add(mat);
            var materials = meshRenderer.materials;
            for(int index = 0; index < materials.Length; index++) {
                Material material = materials[index];
                if(material != null && material.GetInt("_Stencil") != stencil) {
                    materials[index] = new Material(material);
                    materials[index].SetInt("_Stencil", stencil);
                    _materialList.Add(materials[index]);
                }
            }
            // The edited array must be assigned back, because changing the array returned by
            // materials does not change the renderer.
            meshRenderer.materials = materials;
        }
    }
}
