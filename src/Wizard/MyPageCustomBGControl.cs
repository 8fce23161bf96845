/*
 * Loads and shows a custom my-page background for one master-data id. The pieces are a background
 * texture (optionally with a card material and mask), a character material fed by a Spine render,
 * and front and back particle effects, all drawn by a dedicated camera into a render texture that
 * a UITexture displays. Load starts a coroutine that loads one asset group and builds each piece
 * in turn. It then sizes the view to the screen and applies the id's position and scale before
 * enabling the cameras and calling the finish callback. Update resizes on screen changes and runs
 * a timed alpha fade in or out, which can end by destroying the object. The list of loaded paths
 * is released in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class MyPageCustomBGControl : MonoBehaviour
    {
        [SerializeField]
        private UITexture _bg;

        [SerializeField]
        private UITexture _character;

        [SerializeField]
        private GameObject _effectRoot;

        [SerializeField]
        private GameObject _effectRootBG;

        [SerializeField]
        private GameObject _root;

        [SerializeField]
        private UITexture _customBGTexture;

        [SerializeField]
        private Camera _customBGCamera;

        [SerializeField]
        private GameObject _spineRoot;

        [SerializeField]
        private GameObject _spineCameraPrefab;

        [SerializeField]
        private GameObject _spineCameraParent;
        [SerializeField]
        private SpineDisplay _spineDiaplay;

        [SerializeField]
        private UITexture _spineTexture;

        [SerializeField]
        private Camera _myPageParticleCamera;

        [SerializeField]
        private GameObject _effectPositionDecideObject;

        [SerializeField]
        private UIPanel _panel;

        /// <summary>
        /// Set in Load and cleared only at the end of LoadResources; Update does not advance the
        /// fade timer while it is true.
        /// </summary>
        public bool IsLoading { get; private set; }

        public string Id { get; private set; } = string.Empty;

        /// <summary>
        /// Becomes true as soon as Load is called with a non-empty id, before its assets have
        /// finished loading.
        /// </summary>
        public bool IsLoadRequestEnd
        {
            get { return this.Id != string.Empty; }
        }
        /// <summary>
        /// Added to the local positions of _spineRoot and _root in FadeoutStandby, shifting both
        /// 6000 units along x.
        /// </summary>
        private readonly Vector3 FADE_DESTROY_OFFSET = new Vector3(6000, 0, 0);

        /// <summary>
        /// Each path helper is called with isFetch false when building _loadFileList and with true
        /// when LoadObject fetches the loaded asset, so both calls must use the same id.
        /// </summary>
        private string GetBackGroundTexturePath(string id, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(id, Cute.ResourcesManager.AssetLoadPathType.MyPageBackGround, isFetch);
        }

        private string GetBackGroundMaterialPath(string id, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(id + "_M", Cute.ResourcesManager.AssetLoadPathType.MyPageBackGround, isFetch);
        }

        private string GetBackGroundMaskPath(string id, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(id + "_mask", Cute.ResourcesManager.AssetLoadPathType.MyPageBackGround, isFetch);
        }

        private string GetCharacterPath(string id, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(id, Cute.ResourcesManager.AssetLoadPathType.MyPageCharacter, isFetch);
        }

        private string GetCharacterMaskPath(string id, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(id, Cute.ResourcesManager.AssetLoadPathType.MyPageCharacterMask, isFetch);
        }

        /// <summary>
        /// With id "a01" and footer "1" the name becomes "scn_bg_mypage_a01_1"; InitializeEffect
        /// uses footer "1" for the front effect and "2" for the back effect.
        /// </summary>
        private string GetEffectPath(string id, string footer, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath("scn_bg_mypage_" + id + "_" + footer, Cute.ResourcesManager.AssetLoadPathType.Effect2D, isFetch);
        }

        private string GetSpineFileName(string id)
        {
            return "spine_mypage_" + id + "_body";
        }

        private const string PARTICLE_SORT_LAYER = "Default";
        /// <summary>
        /// Given, with layer PARTICLE_SORT_LAYER, to every renderer under the back effect.
        /// </summary>
        private const int CHARACTER_BACK_EFFECT_SORT_ORDER = 15;

        /// <summary>
        /// Holds every path requested for this background, including the particle shader paths that
        /// InitializeEffect appends, so OnDestroy can release them as one group.
        /// </summary>
        private List<string> _loadFileList = new List<string>();

        private GameObject _frontEffect;
        private GameObject _backEffect;

        /// <summary>
        /// Parallel lists indexed together: each front-effect child and its recorded position. They
        /// are filled only when the front effect is attached to the character.
        /// </summary>
        private List<GameObject> _frontEffectChild = new List<GameObject>();
        private List<Vector3> _frontEffectLocalPosition = new List<Vector3>();

        private RenderTexture _renderTexture;

        private Camera _spineCamera;

        /// <summary>
        /// The shaders are looked up here because SetRenderFinalTexture switches between them on
        /// every render. The Spine camera, the particle camera and the final texture stay off or
        /// transparent until LoadResources finishes.
        /// </summary>
        public void Load(string id, bool isDisplaySoon, Action onLoadFinish)
        {
            this.IsLoading = true;

            this.Id = id;

            _fadeoutShader = Shader.Find("Unlit/Transparent Colored MyPageFinal");
            _normalShader = Shader.Find("Unlit/Texture");

            _spineCamera = NGUITools.AddChild(_spineCameraParent, _spineCameraPrefab).GetComponent<Camera>();
            _spineCamera.enabled = false;
            _myPageParticleCamera.enabled = false;
            _customBGTexture.alpha = 0;

            StartCoroutine(this.LoadResources(id, isDisplaySoon, onLoadFinish));
        }

        public void SetEnable(bool enable)
        {
            _root.SetActive(enable);
        }

        /// <summary>
        /// Builds every path first, then loads them as one group, so each LoadObject call below
        /// finds its asset already loaded. The later steps depend on this order: background,
        /// character material, Spine display, effects, render texture, then position and scale.
        /// </summary>
        private IEnumerator LoadResources(string id, bool isDisplaySoon, Action onLoadFinish)
        {
            _loadFileList.Add(GetBackGroundTexturePath(id, false));
            _loadFileList.Add(GetCharacterPath(id, false));
            _loadFileList.Add(GetCharacterMaskPath(id, false));
            _loadFileList.Add(GetEffectPath(id, "1", false));
            _loadFileList.Add(GetEffectPath(id, "2", false));
            _loadFileList.AddRange(_spineDiaplay.GetLoadPath(GetSpineFileName(id), false));
            // The card material and mask are added only when the master flag is set; InitializeBG
            // checks the same flag before fetching them.
            if (Data.Master.MyPageCustomBGMaster[id].IsBGCardShader)
            {
                _loadFileList.Add(GetBackGroundMaterialPath(id, false));
                _loadFileList.Add(GetBackGroundMaskPath(id, false));
            }

            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadFileList));

            InitializeBG(id);
            _character.material = Cute.Toolbox.ResourcesManager.LoadObject(GetCharacterPath(id, true), true, false) as Material;
            // Assigned so that the sleeve factors and alpha values from master data are applied on
            // every render of the character.
            _character.onRender = SetCharacterMaterial;

            _spineDiaplay.Initialize(GetSpineFileName(id), _spineTexture, _spineCamera);
            _spineTexture.enabled = false;
            // Deactivating and reactivating the Spine display makes Unity run its OnDisable and
            // OnEnable with the new setup.
            _spineDiaplay.gameObject.SetActive(false);
            _spineDiaplay.gameObject.SetActive(true);

            // The character material draws the Spine output as its main texture, cut by the
            // character mask loaded below.
            _character.material.mainTexture = _spineTexture.mainTexture;
            _character.material.SetTexture("_MaskTex", Cute.Toolbox.ResourcesManager.LoadObject(GetCharacterMaskPath(id, true), true, false) as Texture);

            // Yielding the nested enumerator runs it as part of this coroutine, so loading waits
            // here until both effects' particle shaders are ready.
            yield return this.InitializeEffect(id);

            // CreateRenderTexture reaches UpdateUITextureSize, which already applies master data
            // when Id is set; the SetMasterData call afterwards applies the same aspect-adjusted
            // values again.
            this.CreateRenderTexture();
            SetMasterData(id);

            // When the background is not shown right away, the root is disabled and a later Show
            // enables it and fades it in.
            if (isDisplaySoon)
            {
                Show();
            }
            else
            {
                this.SetEnable(false);
            }

            // The cameras are enabled only after every piece is built and positioned.
            _spineCamera.enabled = true;
            _myPageParticleCamera.enabled = true;
            _customBGTexture.onRender = SetRenderFinalTexture;

            Cute.EventExtension.Call(onLoadFinish);

            this.IsLoading = false;
        }

        /// <summary>
        /// Always sets the background texture. Only for ids flagged for the card shader does it
        /// replace the UITexture material with the card material, feeding it that texture and the
        /// mask.
        /// </summary>
        private void InitializeBG(string id)
        {
            MyPageCustomBGMasterData masterData = Data.Master.MyPageCustomBGMaster[id];
            Texture main = Cute.Toolbox.ResourcesManager.LoadObject(GetBackGroundTexturePath(id, true), true, false) as Texture;
            _bg.mainTexture = main;

            if (!masterData.IsBGCardShader)
            {
                return;
            }

            Material cardMaterial = Cute.Toolbox.ResourcesManager.LoadObject(GetBackGroundMaterialPath(id, true), true, false) as Material;
            Texture cardMask = Cute.Toolbox.ResourcesManager.LoadObject(GetBackGroundMaskPath(id, true), true, false) as Texture;

            cardMaterial.SetTexture("_MainTex", _bg.mainTexture);
            cardMaterial.SetTexture("_MaskTex", cardMask);
            _bg.material = cardMaterial;
        }

        private const int RENDER_TEXTURE_DEPTH_BIT = 16;
        /// <summary>
        /// Creates the texture only once. 2048x1152 is exactly 16:9 (2048 * 9 / 16 = 1152),
        /// matching the 16:9 shape that UpdateUITextureSize gives the UITexture.
        /// </summary>
        private void CreateRenderTexture()
        {
            if (_renderTexture != null)
            {
                return;
            }

            _renderTexture = new RenderTexture(2048, 1152, RENDER_TEXTURE_DEPTH_BIT, RenderTextureFormat.Default);
            _renderTexture.name = "bgControl";
            _customBGCamera.targetTexture = _renderTexture;
            _customBGTexture.mainTexture = _renderTexture;
            UpdateUITextureSize();
        }

        private const float FADE_TIME = 0.3f;
        /// <summary>
        /// Sets the fade direction: true runs alpha from 1 to 0, false from 0 to 1. It has no
        /// effect while _fadeOutTimer is 0.
        /// </summary>
        private bool _isFadeOut = true;
        private float _fadeOutTimer;

        private const float RENDER_TEXTURE_BASE_SIZE = 2048f;

        /// <summary>
        /// Ratios are height over width: 9/16 = 0.5625 is the base shape, and 6/13 ≈ 0.4615 is the
        /// wide shape at which Scale2 and Position2 apply fully.
        /// </summary>
        private const float ASPECT_RATIO = 9 / 16f;
        private const float ASPECT_RATIO_2 = 6 / 13f;
        private const float ASPECT_RATIO_REVERSE = 16 / 9f;

        /// <summary>
        /// Character scale and position for the current screen shape, computed in
        /// UpdateUITextureSize and applied to the character in SetMasterData.
        /// </summary>
        private float _characterAspectFixRate = 1f;
        private Vector3 _characterAspectOffset = Vector3.zero;

        /// <summary>
        /// Records the front camera's pixel size for CheckScreenSizeChange and sizes the UITexture
        /// to cover the screen at 16:9. Viewport (0,1) is the top-left corner and (1,0) the
        /// bottom-right, so the x difference of the two local points gives the screen width and the
        /// y difference gives its height.
        /// </summary>
        private void UpdateUITextureSize()
        {
            Camera cashCamera = UIManager.GetInstance().FrontCamera;
            _saveScreenWidth = cashCamera.pixelWidth;
            _saveScreenHeight = cashCamera.pixelHeight;

            Vector3 testTopRightOffset = new Vector3(0, 1, 0);
            Vector3 testBottomLeftOffset = new Vector3(1, 0, 0);
            Vector3 bottomLeftWorld = cashCamera.ViewportToWorldPoint(testTopRightOffset);
            Vector3 topRightWorld = cashCamera.ViewportToWorldPoint(testBottomLeftOffset);

            Vector3 bottomLeft = _customBGTexture.transform.InverseTransformPoint(bottomLeftWorld);
            Vector3 topRight = _customBGTexture.transform.InverseTransformPoint(topRightWorld);

            float screenHeight = cashCamera.pixelHeight;
            float screenWidth = cashCamera.pixelWidth;
            float aspect = screenHeight / screenWidth;

            // Screens wider than 16:9 match the width and derive the height, so the texture
            // overflows vertically; other screens match the height and overflow horizontally. For
            // example, a 2340x1080 screen has aspect 0.4615, so the width is kept and the height
            // becomes width * 0.5625. Rounding up avoids a one-unit gap.
            if (aspect < ASPECT_RATIO)
            {
                float texWidth = topRight.x - bottomLeft.x;
                float texHeight = texWidth * ASPECT_RATIO;
                
                _customBGTexture.width = (int)Math.Ceiling(texWidth);
                _customBGTexture.height = (int)Math.Ceiling(texHeight);
            }
            else
            {
                float texHeight = bottomLeft.y - topRight.y;
                float texWidth = texHeight * ASPECT_RATIO_REVERSE;

                _customBGTexture.width = (int)Math.Ceiling(texWidth);
                _customBGTexture.height = (int)Math.Ceiling(texHeight);
            }

            if (!string.IsNullOrEmpty(Id))
            {
                MyPageCustomBGMasterData masterData = Data.Master.MyPageCustomBGMaster[Id];

                _characterAspectFixRate = masterData.Scale;
                _characterAspectOffset = masterData.Position;

                if (aspect < ASPECT_RATIO)
                {
                    // deltaRate is 0 at 9:16 and 1 at 6:13, and it is not clamped, so even wider
                    // screens extrapolate. For aspect 0.5: (0.5625 - 0.5) / (0.5625 - 0.4615) ≈
                    // 0.62; with Scale 1 and Scale2 0.8 the rate becomes 1 + (-0.2 * 0.62) ≈
                    // 0.876.
                    float deltaRate = (ASPECT_RATIO - aspect) / (ASPECT_RATIO - ASPECT_RATIO_2) ;

                    
                    float fixRateDelta = masterData.Scale2 - masterData.Scale;
                    _characterAspectFixRate = (fixRateDelta * deltaRate) + masterData.Scale;

                    _characterAspectOffset = ((masterData.Position2 - masterData.Position) * deltaRate) + masterData.Position;
                }

                if (masterData.IsFrontEffectAttachCharacter)
                {
                    FixEffectPosition();
                }
            }

            if (!string.IsNullOrEmpty(Id))
            {
                SetMasterData(Id);
            }
        }

        /// <summary>
        /// Scales the effect root by how far the adjusted character scale departs from the base
        /// scale: base 1 and adjusted 0.876 give 0.876. Each recorded front child is then moved by
        /// placing the decide object at its stored local position and converting the resulting
        /// world point into the front effect's local space.
        /// </summary>
        private void FixEffectPosition()
        {
            if (string.IsNullOrEmpty(Id))
            {
                return;
            }

            MyPageCustomBGMasterData masterData = Data.Master.MyPageCustomBGMaster[Id];

            float scaleRate = 1f + (_characterAspectFixRate - masterData.Scale);

            _effectRoot.transform.localScale = new Vector3(scaleRate, scaleRate, 1);
            if (masterData.IsFrontEffectAttachCharacter)
            {
                for (int i = 0; i < _frontEffectChild.Count; i++)
                {
                    _effectPositionDecideObject.transform.localPosition = _frontEffectLocalPosition[i];
                    _frontEffectChild[i].transform.localPosition = _frontEffect.transform.InverseTransformPoint(_effectPositionDecideObject.transform.position);
                }
            }
        }

        /// <summary>
        /// Front effect (footer "1") goes at z -6 and back effect (footer "2") at z 7, each
        /// parented to the character-attached or background root by its own master flag, on layer
        /// 28 and scaled 320.
        /// </summary>
        private IEnumerator InitializeEffect(string id)
        {
            MyPageCustomBGMasterData masterData = Data.Master.MyPageCustomBGMaster[id];

            GameObject effectCharacterFront = Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(GetEffectPath(id, "1", true), true, false)) as GameObject;
            _frontEffect = effectCharacterFront;
            effectCharacterFront.transform.parent = masterData.IsFrontEffectAttachCharacter ? _effectRoot.transform : _effectRootBG.transform;
            effectCharacterFront.SetLayer(28, true);
            effectCharacterFront.transform.localPosition = new Vector3(0, 0, -6.0f);
            effectCharacterFront.transform.localScale = Vector3.one * 320f;

            // The character is briefly set to its base master Position and Scale while each
            // child's position is recorded through the decide object, then restored.
            // FixEffectPosition can then replay those positions against the aspect-adjusted
            // character.
            if (masterData.IsFrontEffectAttachCharacter)
            {
                Vector3 tempCharaPosition = _character.transform.localPosition;
                Vector3 tempCharaScale = _character.transform.localScale;

                _character.transform.localPosition = masterData.Position;
                _character.transform.localScale = new Vector3(masterData.Scale, masterData.Scale, 1);

                for (int i = 0; i < effectCharacterFront.transform.childCount; i++)
                {
                    Transform child = effectCharacterFront.transform.GetChild(i);
                    _effectPositionDecideObject.transform.position = child.position;

                    _frontEffectChild.Add(child.gameObject);
                    _frontEffectLocalPosition.Add(_effectPositionDecideObject.transform.localPosition);
                }

                _character.transform.localPosition = tempCharaPosition;
                _character.transform.localScale = tempCharaScale;
            }

            GameObject effectCharacterBack = Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(GetEffectPath(id, "2", true), true, false)) as GameObject;
            _backEffect = effectCharacterBack;
            effectCharacterBack.transform.parent = masterData.IsBackEffectAttachCharacter ? _effectRoot.transform : _effectRootBG.transform;
            effectCharacterBack.SetLayer(28, true);
            effectCharacterBack.transform.localPosition = new Vector3(0, 0, 7.0f);
            effectCharacterBack.transform.localScale = Vector3.one * 320f;

            Renderer[] renderer = effectCharacterBack.GetComponentsInChildren<Renderer>();
            foreach (var item in renderer)
            {
                item.sortingLayerName = PARTICLE_SORT_LAYER;
                item.sortingOrder = CHARACTER_BACK_EFFECT_SORT_ORDER;
            }

            bool isBackLoading = true;
            bool isFrontLoading = true;
            // The returned shader paths join _loadFileList so they are released in OnDestroy; each
            // callback clears one flag, and the loop waits a frame at a time until both have
            // fired.
            _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectCharacterBack, () => { isBackLoading = false; }, false, false));
            _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectCharacterFront, () => { isFrontLoading = false; },false, false));

            while (isBackLoading || isFrontLoading)
            {
                yield return null;
            }

            // Effects are activated only after their particle shaders are set.
            effectCharacterFront.SetActive(true);
            effectCharacterBack.SetActive(true);
        }

        /// <summary>
        /// Releases the asset group, then frees and destroys the render texture the camera drew
        /// into.
        /// </summary>
        private void OnDestroy()
        {
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
            _loadFileList.Clear();

            if (_renderTexture != null)
            {
                _renderTexture.Release();
                Destroy(_renderTexture);
                _renderTexture = null;
            }
        }

        /// <summary>
        /// Restarts the 0.3 s timer; Update then lowers alpha from 1 to 0 and deactivates the
        /// character once alpha drops below 0.01.
        /// </summary>
        public void FadeOut()
        {
            _fadeOutTimer = FADE_TIME;
            _isFadeOut = true;
        }

        private bool _isFadeOutStandbyCalled = false;
        /// <summary>
        /// Sets a flag so FadeOutDestroy does not shift the roots a second time, and refreshes the
        /// panel after the move.
        /// </summary>
        public void FadeoutStandby()
        {
            _spineRoot.transform.localPosition += FADE_DESTROY_OFFSET;
            _root.transform.localPosition += FADE_DESTROY_OFFSET;

            _isFadeOutStandbyCalled = true;

            _panel.Refresh();
        }

        private bool _isFadeOutDestroy = false;
        /// <summary>
        /// Same fade as FadeOut, but Update destroys this GameObject when the timer reaches zero.
        /// </summary>
        public void FadeOutDestroy()
        {
            if (!_isFadeOutStandbyCalled)
            {
                FadeoutStandby();
            }

            _fadeOutTimer = FADE_TIME;
            _isFadeOut = true;
            _isFadeOutDestroy = true;
        }

        /// <summary>
        /// Starts a 0.3 s fade in from alpha 0; onFadeFinish runs once, when the timer reaches
        /// zero.
        /// </summary>
        public void Show(Action onFadeFinish = null)
        {
            SetEnable(true);
            _fadeOutTimer = FADE_TIME;
            _customBGTexture.alpha = 0;
            _isFadeOut = false;
            _character.gameObject.SetActive(true);
            _onFadeFinish = onFadeFinish;

            ShowSpecialResetShader();
        }

        /// <summary>
        /// Acts only for character shaders whose name contains "VariantMypage": it restarts their
        /// scene time and replays both particle effects.
        /// </summary>
        public void ShowSpecialResetShader()
        {            
            if (!IsSpecialMypageShader(_character.material))
            {
                return;
            }

            _startShowTime = Time.time;

            SetSpecialResetShaderParameter();
            ResetEffect(_frontEffect);
            ResetEffect(_backEffect);
        }

        public void SetSpecialResetShaderParameter()
        {
            if (!IsSpecialMypageShader(_character.material))
            {
                return;
            }

            // _SceneTime is the seconds since the last ShowSpecialResetShader call. Update calls
            // this every frame while the final texture's alpha is above 0.01.
            _character.material.SetFloat("_SceneTime", Time.time - _startShowTime);
            _character.gameObject.SetActive(false);
            _character.gameObject.SetActive(true);            
        }

        private void ResetEffect(GameObject effect)
        {
            if (effect == null)
            {
                return;
            }

            effect.SetActive(false);
            // Needs a ParticleSystem on the effect's root object; passing true stops and plays its
            // child systems too.
            ParticleSystem particle = effect.GetComponent<ParticleSystem>();
            particle.Stop(true);
            particle.Play(true);
            effect.SetActive(true);
        }

        private bool IsSpecialMypageShader(Material material)
        {
            return material.shader.name.Contains("VariantMypage");
        }

        private void SetMasterData(string id)
        {
            MyPageCustomBGMasterData masterData = Data.Master.MyPageCustomBGMaster[id];

            // The character gets the aspect-adjusted values, while the Spine texture keeps the
            // unadjusted master Position and Scale.
            _character.transform.localPosition = _characterAspectOffset;
            Vector3 scale = new Vector3(_characterAspectFixRate, _characterAspectFixRate, 1);
            _character.transform.localScale = scale;

            _spineTexture.transform.localPosition = masterData.Position;
            _spineTexture.transform.localScale = new Vector3(masterData.Scale, masterData.Scale, 1);

            _spineCamera.orthographicSize = masterData.SpineCameraSize;

            FixEffectPosition();
        }

        /// <summary>
        /// Runs on each render of the character; the per-id alpha values are skipped while Id is
        /// empty.
        /// </summary>
        private void SetCharacterMaterial(Material material)
        {
            material.SetFloat("_SleeveSrcFactor", 5);
            material.SetFloat("_SleeveDstFactor", 10);

            if (!string.IsNullOrEmpty(Id))
            {
                MyPageCustomBGMasterData masterData = Data.Master.MyPageCustomBGMaster[Id];
                material.SetFloat("_MypageBoundaryAlpha", masterData.ShaderAlphaBorder);
                material.SetFloat("_MypageDivisionValue", masterData.ShaderAlphaDevide);
            }
        }

        private void SetRenderFinalTexture(Material material)
        {
            // Uses the fade shader only while a fade is in progress (timer above zero).
            material.shader = _fadeOutTimer > 0 ? _fadeoutShader : _normalShader;
        }

        private void CheckScreenSizeChange()
        {
            // A change in the front camera's pixel size, such as a rotation, re-runs the whole
            // sizing and layout step.
            if (UIManager.GetInstance().FrontCameraPixelWidth != _saveScreenWidth || UIManager.GetInstance().FrontCameraPixelHeight != _saveScreenHeight)
            {
                UpdateUITextureSize();
            }    
        }

        private int _saveScreenWidth;
        private int _saveScreenHeight;

        private Shader _fadeoutShader;
        private Shader _normalShader;

        private Action _onFadeFinish;

        private void Update()
        {
            CheckScreenSizeChange();

            if (_customBGTexture.alpha > 0.01f)
            {
                this.SetSpecialResetShaderParameter();
            }

            // The fade is paused while idle or while assets are still loading.
            if (_fadeOutTimer <= 0 || this.IsLoading)
            {
                return;
            }

            _fadeOutTimer -= Time.deltaTime;
            // At the end of a fade the timer is clamped to 0, the finish callback runs and is
            // cleared so it fires once, and a pending destroy happens before alpha is written.
            if (_fadeOutTimer <= 0)
            {
                _fadeOutTimer = 0;

                Cute.EventExtension.Call(_onFadeFinish);

                _onFadeFinish = null;

                if (_isFadeOutDestroy)
                {
                    Destroy(this.gameObject);
                    return;
                }
            }

            // rate goes from 1 to 0 as the timer runs down; a fade in inverts it. With 0.15 s
            // left, both directions give 0.5.
            float rate = _fadeOutTimer / FADE_TIME;
            if (!_isFadeOut)
            {
                rate = 1 - rate;
            }
            _customBGTexture.alpha = rate;
            if (rate < 0.01f & _isFadeOut)
            {
                _character.gameObject.SetActive(false);
            }
        }

        private float _startShowTime;
    }
}
