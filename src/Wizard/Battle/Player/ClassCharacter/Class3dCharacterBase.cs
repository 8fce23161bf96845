/*
 * Builds a 3D class character for the battle field and then drives its animation. The deferred
 * loading step reads the skin id, clones the card prefab under a new anchor, and creates a render
 * texture with one or two cameras. It then instantiates the 3D character prefab and attaches the
 * shield, frame effect, life icon, mask sprite and message labels. Motion methods send triggers to
 * every Animator the character info exposes, and use a short coroutine when an animator is outside
 * its idle state. ClearResourceObject destroys what loading created, so it expects loading to have
 * run first.
 */
using System.Collections;
using System.Collections.Generic;
using Wizard.Battle.Player.ClassCharacter;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using Wizard.Battle.View.Vfx;
using static Cute.Toolbox;

namespace Wizard.Battle.Player.ClassCharacter
{
    public class Class3dCharacterBase : ClassCharacterBase
    {
        /// <summary>
        /// Local position given to the enemy status panel when its PP panel is re-parented under
        /// the anchor in AttachOtherUI.
        /// </summary>
        private readonly Vector3 PP_PANEL_POSITION = new Vector3(0, -34.22f, -29.25f);
        /// <summary>
        /// The anchor's local position inside the 3D container. The two offsets below become the
        /// absolute parts of its NGUI top and bottom anchors in SetUpAnchor.
        /// </summary>
        private readonly Vector3 WIDGET_POSITION = new Vector3(0, 490, 30);
        private readonly int WIDGET_OFFSET_TOP = -1162;
        private readonly int WIDGET_OFFSET_BOTTOM = 195;
        /// <summary>
        /// Full state path compared against layer 0 of each animator to decide whether a requested
        /// motion may start at once.
        /// </summary>
        private readonly string IDLE_NAME = "Base Layer.idle";
        /// <summary>
        /// Starting value only: loading replaces it with the side's skin id. ClearResourceObject
        /// later uses the current value to unload the matching 3D asset.
        /// </summary>
        protected int _classCharacterId = 3604;
        /// <summary>
        /// Material created over the render texture during loading and destroyed in
        /// ClearResourceObject.
        /// </summary>
        protected Material _class3DMaterial;
        /// <summary>
        /// Renders layer 0 into the render texture. ClearResourceObject reaches the texture through
        /// this camera's targetTexture.
        /// </summary>
        private Camera _norCamera;
        /// <summary>
        /// Created only when IsPlayer is true, so EnableEvolve needs a player instance.
        /// </summary>
        private Camera _evoCamera;
        /// <summary>
        /// Parent of both cameras and the instantiated 3D character, so destroying it removes all
        /// of them.
        /// </summary>
        protected GameObject _root;
        protected Charactor3dInformation _charaInfo;
        private Effect3dInformation _effectInfo;
        /// <summary>
        /// Last motion requested through PlayMotion, ResetMotion or the waiting coroutine; returned
        /// by GetMotion.
        /// </summary>
        private ClassCharaPrm.MotionType _currentMotion = ClassCharaPrm.MotionType.idle;
        /// <summary>
        /// Must be set before the load step runs. It selects the skin id, the root name, whether
        /// the evolve camera and post effect exist, and the quad's height and y-scale.
        /// </summary>
        public bool IsPlayer = true;
        /// <summary>
        /// Render queue given to the character quad's material copy.
        /// </summary>
        protected const int RENDER_QUEUE = 2999;

        protected List<int> _idleStateHash = new List<int>();
        /// <summary>
        /// Wraps the load step in a sequential player, so the setup runs when the caller plays the
        /// returned vfx, not when this method is called.
        /// </summary>
        public override VfxBase CreateLoadResouceVfx()
        {
            SequentialVfxPlayer player = SequentialVfxPlayer.Create();
            player.Register(LoadResouceVfx());
            return player;
        }

        /// <summary>
        /// All setup happens inside the instant vfx callback. The order matters: the anchor exists
        /// before the prefab is cloned under it, GameObject is assigned before _initPosition is
        /// read, and the render texture exists before the cameras and materials reference it.
        /// </summary>
        private VfxBase LoadResouceVfx()
        {
            //レンダーテクスチャ
            return InstantVfx.Create(() =>
            {
                // Idの取得
                DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
                int id = IsPlayer ? dataMgr.GetPlayerSkinId() : dataMgr.GetEnemySkinId();

                // A changed skin id replaces the stored id, so the 3D prefab loaded below and the
                // asset released in ClearResourceObject both follow it.
                if (_classCharacterId != id)
                    _classCharacterId = id;


                // The master data supplies the card prefab path here and, later, the ClassColorId
                // that names the encampment texture.
                ClassCharacterMasterData charaData =
                    GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(_classCharacterId);
                ClassCardCreator cardCreator =
                    new ClassCardCreator(
                        ResourcesManager.LoadObject<GameObject>(
                            ResourcesManager.GetAssetTypePath(charaData.path,
                                Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh), true, false));
                GameObject cardPrefab = cardCreator.LoadRootObject();

                // アンカー作成
                GameObject anchor = NGUITools.AddChild(BattleManagerBase.GetIns().Battle3DContainer);
                // The anchor receives a UIWidget in SetUpAnchor, and AttachOtherUI moves the enemy
                // EP and PP panels under it so they follow the card.
                anchor.name = "ClassCharacterRoot";

                // プレハブ追加
                GameObject renderObject = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(cardPrefab, anchor);

                // アンカーセットアップ
                SetUpAnchor(anchor);

                // 自身のアンカーに親を移動
                AttachOtherUI(anchor);

                // Panel
                GameObject evolveObject = renderObject.transform.Find("ClassObj").gameObject;
                // Collider
                GameObject coliderObject = renderObject.transform.Find("Collider").gameObject;

                // The cloned prefab becomes this character's GameObject. Its position is set
                // before _initPosition is recorded, and MessagePosition derives from that value.
                GameObject = renderObject;
                GameObject.tag = GetTagName();
                GameObject.transform.localPosition = GetPosition();
                _initPosition = GameObject.transform.position;

                evolveObject.transform.localScale = Global.CLASS_BATTLE_SCALE; // マテリアルに入ってるのでこちらで調整
                evolveObject.tag = GetTagName();
                coliderObject.tag = GetTagName();

                // 真っ白
                Transform classTrans = evolveObject.transform.Find("Class");
                // The base mesh is swapped in, then layer 15 is applied to the whole Class
                // subtree.
                classTrans.GetComponent<MeshFilter>().sharedMesh =
                    ResourcesManager.LoadObject<Mesh>(
                        ResourcesManager.GetAssetTypePath("md_Encampment_uma_Base",
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh), true, false);
                classTrans.gameObject.SetLayerAll(15);

                // 枠
                Transform outCardTrans = classTrans.transform.GetChild(0);
                outCardTrans.GetComponent<MeshFilter>().sharedMesh =
                    ResourcesManager.LoadObject<Mesh>(
                        ResourcesManager.GetAssetTypePath("md_Encampment_uma_Outside",
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh), true, false);
                // The outer frame mesh, the first child of Class, goes to layer 10 instead.
                outCardTrans.gameObject.SetLayerAll(10);

                // カードの色を適用(レンダーテクスチャを使う場合は2048)
                RenderTextureFormat format = GetLutFormat();
                // A 2048 by 2048 texture in the format picked by GetLutFormat. It is shared by
                // _class3DMaterial, the flame material and the normal camera's target.
                RenderTexture class3DTexture = new RenderTexture(2048, 2048, 1, format);
                Shader uiShader = Shader.Find("UI/Default");
                _class3DMaterial = new Material(uiShader);
                _class3DMaterial.name = "ClassEvolveMaterial";
                _class3DMaterial.mainTexture = class3DTexture;

                // Template for the character quad: the quad later receives its own copy with
                // RENDER_QUEUE applied.
                Material class3DFlameMaterial = new Material(Shader.Find("Custom/ModelShaderBattle"));
                class3DFlameMaterial.name = "ClassFlameMaterial";
                class3DFlameMaterial.mainTexture = class3DTexture;


                // 3Dキャラ
                // クラスカード
                //レンダービューのカメラはノーマル
                _root = new GameObject();
                _root.name = IsPlayer ? "Player3DChara" : "Enemy3DChara";
                Transform _rootTransform = _root.transform;
                _rootTransform.localPosition = Vector3.zero;

                // Used only as the evolve camera's viewport width. For example, 1920 by 1080 gives
                // about 1.78, a rect wider than the full viewport width of 1.
                float aspectRatio = (float) Screen.width / Screen.height;

                GameObject camera = new GameObject();
                camera.name = "Player3DCamera";
                _norCamera = camera.AddComponent<Camera>();
                // A fully transparent clear colour, with culling mask 1 (layer 0 only), leaves
                // just the character in the texture.
                _norCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                _norCamera.nearClipPlane = 1.0f;
                _norCamera.farClipPlane = 40.0f;
                _norCamera.fieldOfView = 33;
                _norCamera.transform.parent = _rootTransform;
                _norCamera.targetTexture = class3DTexture;
                _norCamera.cullingMask = 1;
                _norCamera.transform.localPosition = new Vector3(0.0f, 0.09718f, -3.338f);
                _norCamera.transform.localEulerAngles = new Vector3(2.5f, 0.0f, 0.0f);

                Class3dPostImageEffect post = null;

                // The evolve camera draws straight to the screen at depth 30. It clears only
                // depth, so it draws over earlier cameras, and it starts inactive until
                // EnableEvolve(true). For an enemy, post stays null when it is passed to
                // InitializeMesh.
                if (IsPlayer)
                {
                    //レンダービューのカメラ
                    GameObject evoCameraObject = new GameObject();
                    evoCameraObject.name = "Evo3DCamera";
                    _evoCamera = evoCameraObject.AddComponent<Camera>();
                    _evoCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                    _evoCamera.nearClipPlane = 1.0f;
                    _evoCamera.farClipPlane = 40.0f;
                    _evoCamera.fieldOfView = 21;
                    _evoCamera.rect = new Rect(0, 0, aspectRatio, 1);
                    _evoCamera.transform.parent = _rootTransform;
                    _evoCamera.allowMSAA = false;
                    _evoCamera.depth = 30;
                    _evoCamera.cullingMask = 1;
                    _evoCamera.clearFlags = CameraClearFlags.Depth;
                    _evoCamera.gameObject.SetActive(false);
                    _evoCamera.transform.localPosition = new Vector3(0.0f, 0.12f, 0.0f);
                    _evoCamera.transform.localEulerAngles = new Vector3(2.5f, 0.0f, 0.0f);

                    post = evoCameraObject.AddComponent<Class3dPostImageEffect>();
                    post.Initialize();
                }

                GameObject class3DObject = null;
                // The prefab is found by the skin id and instantiated under _root, so destroying
                // _root removes it.
                class3DObject =
                    UnityEngine.Object.Instantiate(
                        ResourcesManager.LoadObject(
                            ResourcesManager.GetAssetTypePath(_classCharacterId.ToString(),
                                Cute.ResourcesManager.AssetLoadPathType.ClassChara3D), true, false),
                        _rootTransform) as GameObject;

                _effectInfo = class3DObject.GetComponent<Effect3dInformation>();

                _charaInfo = class3DObject.GetComponent<Charactor3dInformation>();
                // InitializeMesh receives this instance and the post effect (null for an enemy)
                // before Quad is read on the following lines.
                _charaInfo.InitializeMesh(this, post);
                _charaInfo.Quad.SetLayer(15, true);

                Transform charaPanelTransform = _charaInfo.Quad.transform;
                // The quad is moved into the card's panel. Player and enemy differ only in y
                // position and y-scale, while x-scale stays 5.7 for both.
                charaPanelTransform.transform.parent = classTrans.parent;
                float PosY = IsPlayer ? 0.2f : -0.41f;
                charaPanelTransform.localPosition = new Vector3(0, PosY, -0.35f);
                // Posを変更して小さくキャラを配置しているのでQuadを拡大する
                float sclY = IsPlayer ? 5.7f : 6.1725f;
                charaPanelTransform.localScale = new Vector3(5.7f, sclY, 1);
                // Replacing the target's x with the quad's own x keeps the look direction in the
                // quad's vertical plane, so the quad tilts toward the battle camera without
                // turning sideways.
                var position = BattleManagerBase.GetIns().Camera.BattleCameraPos;
                position.x = charaPanelTransform.position.x;
                charaPanelTransform.LookAt(position);

                var charaMeshRenderer = _charaInfo.Quad.GetComponent<MeshRenderer>();
                // A per-instance copy of the flame material, so setting the render queue does not
                // touch the shared template.
                charaMeshRenderer.sharedMaterial = new Material(class3DFlameMaterial);
                charaMeshRenderer.sharedMaterial.renderQueue = RENDER_QUEUE;

                // カード情報を保持
                CardTemplate cardTemplate = renderObject.AddComponent<CardTemplate>();
                cardTemplate.CardWrapObjTemp = evolveObject;
                cardTemplate.Collider = coliderObject.GetComponent<BoxCollider>();

                Transform backTrans = classTrans.transform;

                // This override ignores the current rotation and returns a fixed flip of (0, -180,
                // 180) degrees.
                backTrans.localRotation =
                    ConvertBackPanelRotation(backTrans.localRotation); // クラスキャラクターの画像の反転処理

                // シールド
                GameObject shieldObj = evolveObject.transform.Find("Shield").gameObject;
                shieldObj.GetComponent<MeshFilter>().sharedMesh =
                    ResourcesManager.LoadObject<Mesh>(
                        ResourcesManager.GetAssetTypePath("md_Encampment_Shield",
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh), true, false);
                // The shield gets its mesh, material and texture, then the position and scale from
                // this class.
                shieldObj.GetComponent<MeshRenderer>().sharedMaterial =
                    ResourcesManager.LoadObject<Material>(
                        ResourcesManager.GetAssetTypePath("mt_Encampment_Shield",
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial), true, false);
                shieldObj.GetComponent<MeshRenderer>().sharedMaterial.mainTexture =
                    ResourcesManager.LoadObject<Texture>(
                        ResourcesManager.GetAssetTypePath("tx_Encampment_Shield",
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaTexture), true, false);
                shieldObj.transform.localPosition = GetShieldPosition();
                shieldObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);

                GameMgr.GetIns().GetEffectMgr().SetParticleShader(shieldObj);

                MeshRenderer cardMeshRenderer = classTrans.GetComponent<MeshRenderer>();
                MeshRenderer backRenderer = outCardTrans.GetComponent<MeshRenderer>();
                Material mtFrame = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath("mt_Encampment_uma_Frame",
                    Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial), true, false) as Material;
                // The frame texture is assigned only when the frame material loaded. The possibly
                // null material is still passed to the setup call below.
                if (mtFrame != null)
                {
                    mtFrame.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath("tx_Encampment_uma_Frame",
                        Cute.ResourcesManager.AssetLoadPathType.ClassCharaFrameTexture), true, false);
                }

                // A copy of the material named by GetTextureName. Its texture name is ClassColorId
                // formatted with two digits, so an id of 3 gives "03".
                Material encampMaterial = new Material(ResourcesManager.LoadObject<Material>(ResourcesManager
                    .GetAssetTypePath(GetTextureName(), Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial),
                    true, false));
                encampMaterial.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(
                    charaData.ClassColorId.ToString("00"),
                    Cute.ResourcesManager.AssetLoadPathType.ClassCharaEncampment), true, false);

                CardCreatorBase.SetupClassMaterialToCenterCharacterMesh(cardMeshRenderer, backRenderer,
                    encampMaterial, mtFrame);
                shieldObj.SetActive(true);


                var load = BattleManagerBase.GetIns().SBattleLoad;
                
                // エフェクト
                GameObject flameEffect = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(
                    ResourcesManager.LoadObject<GameObject>(
                        ResourcesManager.GetAssetTypePath("cmn_frame_class_1",
                            Cute.ResourcesManager.AssetLoadPathType.Effect2D), true, false),
                    BattleManagerBase.GetIns().Battle3DContainer);
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(flameEffect, null, true, true);

                flameEffect.transform.parent = evolveObject.transform;
                flameEffect.transform.localPosition = new Vector3(0f, 0.1f, 0.15f);
                flameEffect.transform.localRotation = GetMaskImageRotation();
                flameEffect.transform.localScale = new Vector3(6.4f, 6.4f, 20.48f);
                flameEffect.SetActive(false);
                cardTemplate.FrameEffectNormal = flameEffect;

                // ライフアイコン
                GameObject effPariticle =
                    GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(load.LifePoolIcon,
                        BattleManagerBase.GetIns().Battle3DContainer);
                effPariticle.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                effPariticle.transform.parent = shieldObj.transform;
                effPariticle.transform.localPosition = GetLifeIconPosition();
                
                // The wrap object and collider get the same final scale, so the collider matches
                // the shown card. This replaces the earlier CLASS_BATTLE_SCALE.
                evolveObject.transform.localScale = new Vector3(80f, 80f, 25f);
                coliderObject.transform.localScale = new Vector3(80f, 80f, 25f);

                // The Life of card id 0 is the initial text of the life label.
                CardParameter cardParam = CardMaster.GetInstanceForBattle().GetCardParameterFromId(0);
                // ライフ
                var lifeLabel = effPariticle.transform.Find("LifeLabel").GetComponent<UILabel>();
                cardTemplate.LifeLabelTemp = lifeLabel;
                lifeLabel.text = cardParam.Life.ToString();

                // カードのスプライトに差し込むタイプにしています
                GameObject spinePanel = new GameObject();
                SpriteRenderer spinePanelRenderer = spinePanel.AddComponent<SpriteRenderer>();
                spinePanelRenderer.sprite = ResourcesManager.LoadObject<Sprite>(ResourcesManager.GetAssetTypePath("tx_Encampment_uma_mask",
                    Cute.ResourcesManager.AssetLoadPathType.ClassCharaTexture), true, false);

                // A material instance, so writing the stencil value from GetStencil (2 in this
                // class) affects only this mask.
                Material spinePanelMat = UnityEngine.Object.Instantiate(ResourcesManager
                    .LoadObject<Material>(ResourcesManager.GetAssetTypePath("mt_encampment_mask",
                        Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial), true, false));
                spinePanelMat.SetInt("_Stencil", GetStencil());
                spinePanelRenderer.material = spinePanelMat;
                spinePanel.transform.parent = evolveObject.transform;
                spinePanel.transform.localPosition = GetMaskImagePosition();
                spinePanel.transform.localScale = Vector3.one * 0.46f;
                spinePanel.SetLayer(15, true);
                // Calls the parameterless overload, which returns -1.
                spinePanelRenderer.sortingOrder = GetMaskSortingOrder();
                spinePanel.name = "SpineMask";
                spinePanel.transform.localRotation = GetMaskImageRotation();

                //Emotion
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/EmotionMessage");
                // Both message prefabs are loaded, added under the battle UI container and hidden.
                // The emotion panel's depth comes from GetEmoteLabelDepth.
                _emotionLabel = NGUITools.AddChild(BattleManagerBase.GetIns().BtlUIContainer,
                    GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/EmotionMessage"));
                var emoteUiPanel = _emotionLabel.transform.Find("Scale").GetComponent<UIPanel>();
                emoteUiPanel.depth = GetEmoteLabelDepth();
                _emotionLabel.SetActive(false);
                //Evironment
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/EnvironmentMessage");
                _enviromentLabel = NGUITools.AddChild(BattleManagerBase.GetIns().BtlUIContainer,
                    GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/EnvironmentMessage"));
                _enviromentLabel.SetActive(false);
                // The whole card stays hidden when loading ends.
                GameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Rendtex用のFormatを取得する
        /// </summary>
        /// <returns></returns>
        private RenderTextureFormat GetLutFormat()
        {

            // Tries ARGB32, then ARGB64, then ARGBHalf. The error is logged when ARGBHalf also
            // fails, but that format is still returned.
            RenderTextureFormat format = RenderTextureFormat.ARGB32;
            if (!IsRenderTextureFormatSupportedForLinearFiltering(format))
            {
                format = RenderTextureFormat.ARGB64;
                if (!IsRenderTextureFormatSupportedForLinearFiltering(format))
                {
                    format = RenderTextureFormat.ARGBHalf;
                }
                if (!IsRenderTextureFormatSupportedForLinearFiltering(format))
                {
                    Debug.LogError("RenderTexture not Supported.");
                }
            }
            return format;
        }

        /// <summary>
        /// RenderTextureFormatはgpuのRenderTextureFormatが対応するかどうか
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private static bool IsRenderTextureFormatSupportedForLinearFiltering(RenderTextureFormat format)
        {
            // Maps the format to its linear GraphicsFormat and asks SystemInfo whether the GPU
            // supports linear filtering for it.
            GraphicsFormat gpuFormat = UnityEngine.Experimental.Rendering.GraphicsFormatUtility.GetGraphicsFormat(format, RenderTextureReadWrite.Linear);
            return SystemInfo.IsFormatSupported(gpuFormat, UnityEngine.Experimental.Rendering.FormatUsage.Linear);
        }

        /// <summary>
        /// 進化用のRenderTextureを使ったプレハブの表示
        /// </summary>
        public void EnableEvolve(bool enable)
        {
            // Swaps between the quad and the evolve camera's full-screen view. Only one shows at a
            // time.
            _charaInfo.Quad.SetActive(!enable);
            _evoCamera.gameObject.SetActive(enable);
        }

        public override void PlayMotion(ClassCharaPrm.MotionType motionType)
        {
            // Requests are dropped during recovery or while animation is disabled through
            // SetAnimationEnable(false).
            if (BattleManagerBase.GetIns().IsRecovery)
                return;

            if (_isAnimation == false)
                return;

            _currentMotion = motionType;
            foreach (var animator in _charaInfo.Animators)
            {
                // A damage request clears the idle trigger and fires damage at once, without
                // playing an effect.
                if (_currentMotion == ClassCharaPrm.MotionType.damage || motionType == ClassCharaPrm.MotionType.damage)
                {
                    animator.ResetTrigger(ClassCharaPrm.MotionType.idle.ToString());
                    string strMotion = ClassCharaPrm.MotionType.damage.ToString();
                    animator.SetTrigger(strMotion);
                }
                else if (animator.GetCurrentAnimatorStateInfo(0).IsName(IDLE_NAME) == true)
                {
                    animator.ResetTrigger(ClassCharaPrm.MotionType.idle.ToString());
                    animator.SetTrigger(motionType.ToString());
                    _effectInfo.PlayEffect(motionType);
                }
                else
                {
                    // Any other state goes through WaitMotionEnd, which runs separately for each
                    // such animator.
                    BattleCoroutine.GetInstance().StartCoroutine(WaitMotionEnd(animator, motionType));
                }
            }
        }

        /// <summary>
        /// Sends every animator back to idle and records idle, without the recovery or enabled
        /// checks that PlayMotion makes.
        /// </summary>
        public override void ResetMotion()
        {
            _currentMotion = ClassCharaPrm.MotionType.idle;
            foreach (var animator in _charaInfo.Animators)
            {
                animator.ResetTrigger(ClassCharaPrm.MotionType.idle.ToString());
                animator.SetTrigger(ClassCharaPrm.MotionType.idle.ToString());
            }
        }

        /// <summary>
        /// First pushes the animator toward idle and records idle. After 0.1 seconds it fires the
        /// requested trigger, records it and plays its effect.
        /// </summary>
        IEnumerator WaitMotionEnd(Animator animator, ClassCharaPrm.MotionType motionType)
        {
            animator.SetTrigger(ClassCharaPrm.MotionType.idle.ToString());
            _currentMotion = ClassCharaPrm.MotionType.idle;

            yield return new WaitForSeconds(0.1f);

            //start中にエフェクトが再生されてしまうのでちょっとだけ待ってから再生する
            animator.ResetTrigger(ClassCharaPrm.MotionType.idle.ToString());
            animator.SetTrigger(motionType.ToString());
            _currentMotion = motionType;
            _effectInfo.PlayEffect(motionType);
        }

        public override bool IsAnimationEnable()
        {
            return _isAnimation;
        }

        /// <summary>
        /// The message appears 0.3 units below the position recorded during loading.
        /// </summary>
        protected override Vector3 MessagePosition
        {
            get
            {
                return _initPosition + new Vector3(0, -0.3f, 0);
            }
        }

        /// <summary>
        /// Tags the card, its panel and its collider. It returns the same value whatever IsPlayer
        /// holds.
        /// </summary>
        protected override string GetTagName()
        {
            return "Enemy";
        }

        protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation)
        {
            return Quaternion.Euler(0, -180.0f, 180);
        }

        protected override Vector3 GetPosition()
        {
            return Global.CLASS_BATTLE_POSITION_ENEMY;
        }

        /// <summary>
        /// In NGUI terms, the top edge is 1162 below the target camera's top edge (relative 1). The
        /// bottom edge is 195 above its centre (relative 0.5). The target is the container child
        /// named "Camera".
        /// </summary>
        protected override void SetUpAnchor(GameObject o)
        {
            // 3Dコンテナ相対に配置
            o.transform.localPosition = WIDGET_POSITION;
            UIWidget widget = o.AddComponent<UIWidget>();
            widget.topAnchor.relative = 1f;
            widget.topAnchor.absolute = WIDGET_OFFSET_TOP;

            Transform BaseCamera = BattleManagerBase.GetIns().Battle3DContainer.transform.Find("Camera");
            widget.topAnchor.target = BaseCamera;
            widget.bottomAnchor.target = BaseCamera;
            widget.bottomAnchor.relative = 0.5f;
            widget.bottomAnchor.absolute = WIDGET_OFFSET_BOTTOM;
        }

        /// <summary>
        /// The EP panel is always re-parented. The PP panel moves only when the status panel is an
        /// EnemyStatusPanelControl, because the cast yields null otherwise.
        /// </summary>
        protected override void AttachOtherUI(GameObject o)
        {
            // UIは同じアンカー下につける
            BattleManagerBase.GetIns().BattleEnemy.BattleView.EpPanel.transform.parent = o.transform;

            var enemyStatusPanel = BattleManagerBase.GetIns().BattleEnemy.StatusPanelControl as EnemyStatusPanelControl;
            if (enemyStatusPanel)
            {
                enemyStatusPanel.ChangePPPanelParent(o.transform, PP_PANEL_POSITION);
            }
        }

        /// <summary>
        /// This override and the ones that follow return fixed values that loading or other callers
        /// place into the card.
        /// </summary>
        public override Vector3 GetSpinePosition()
        {
            return new Vector3(0, -0.36f, 0.17f);
        }

        public override Vector3 GetMaskImagePosition()
        {
            return new Vector3(0f, 0.04f, 0f);
        }

        protected override Vector3 GetShieldPosition()
        {
            return new Vector3(1.86f, 0.48f, 0);
        }

        protected override Vector3 GetLifeIconPosition()
        {
            return new Vector3(0, 0, 0.1f);
        }

        protected override string GetTextureName()
        {
            return "mt_Encampment_Chara_1_Rev";
        }

        public override Quaternion GetMaskImageRotation()
        {
            return Quaternion.Euler(new Vector3(0f, 0f, 180f));
        }

        /// <summary>
        /// Returns the scale unchanged.
        /// </summary>
        public override Vector3 ConvertSpineScale(Vector3 originalScale)
        {
            return originalScale;
        }

        protected int GetSpineSortingOrder()
        {
            return -1;
        }

        protected int GetMaskSortingOrder()
        {
            return -1;
        }

        protected override int GetEmoteLabelDepth()
        {
            return 0; //変更したい場合は敵用のエモートラベルプレハブを作ること
        }

        protected override int GetCharaId()
        {
            return GameMgr.GetIns().GetDataMgr().GetEnemyCharaId();
        }

        public override int GetSkinId()
        {
            return GameMgr.GetIns().GetDataMgr().GetEnemySkinId();
        }

        public override int GetStencil()
        {
            return 2;
        }

        /// <summary>
        /// _isAnimation is set first, so the PlayMotion call below is not rejected when enabling.
        /// </summary>
        public override void SetAnimationEnable(bool enable)
        {
            _isAnimation = enable;

            if (enable)
            {
                PlayMotion(ClassCharaPrm.MotionType.idle);
                SetAnimatorSpeed(1.0f);
            }
            else
            {
                foreach (var animator in _charaInfo.Animators)
                {
                    // Disabling restarts the idle state at time 0 on the animator's layers and
                    // sets speed 0, which freezes it on the first frame.
                    animator.Play(ClassCharaPrm.MotionType.idle.ToString(), -1, 0f);
                }
                SetAnimatorSpeed(0f);
            }
        }

        void SetAnimatorSpeed(float speed)
        {
            foreach (var animator in _charaInfo.Animators)
            {
                animator.speed = speed;
            }
        }

        /// <summary>
        /// Clip time and clip-name queries return fixed values. Triggers and face changes do
        /// nothing, and the waits end after one frame.
        /// </summary>
        public override float GetCurrentClipTime()
        {
            return 0f;
        }

        public override bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType)
        {
            return false;
        }

        protected override IEnumerator WaitReturnFrame()
        {
            yield return null;
        }

        public override void OutFrame()
        {
        }

        public override int GetSpineSortingOrder(bool isBack = false)
        {
            return isBack ? -9 : -1;
        }

        public override int GetMaskSortingOrder(bool isBack = false)
        {
            return isBack ? -9 : -1;
        }

        public override void SetTrigger(string triggerName)
        {
        }


        public override IEnumerator WaitChangeFace(ClassCharaPrm.FaceType faceType)
        {
            yield return null;
        }

        public override IEnumerator WaitMotionEnd()
        {
            yield return null;
        }

        public override void ChangeFace(ClassCharaPrm.FaceType faceType)
        {
        }
        

        /// <summary>
        /// Each reference is cleared after destruction, so a second call skips what was already
        /// released.
        /// </summary>
        public override void ClearResourceObject()
        {
            // Matはコピーになっているので破棄
            if (_class3DMaterial != null)
            {
                UnityEngine.Object.Destroy(_class3DMaterial);
                _class3DMaterial = null;
            }

            if (_norCamera != null && _norCamera.targetTexture != null)
            {
                // Release frees the GPU memory. The texture is then detached so the camera no
                // longer holds it, and destroyed.
                RenderTexture class3DTexture = _norCamera.targetTexture;
                class3DTexture.Release();
                _norCamera.targetTexture = null;
                UnityEngine.Object.Destroy(class3DTexture);
            }

            if (_effectInfo != null)
            {
                _effectInfo.DestroyEffect();
                _effectInfo = null;
            }

            if (_charaInfo != null)
            {
                _charaInfo.Destroy();
                _charaInfo = null;
            }

            if (_root != null)
            {
                UnityEngine.Object.Destroy(_root);
                _root = null;
            }
            // Uses the current _classCharacterId, so it releases the asset that loading
            // instantiated only if the id has not changed since then.
            ResourcesManager.RemoveAsset(ResourcesManager.GetAssetTypePath(_classCharacterId.ToString(), Cute.ResourcesManager.AssetLoadPathType.ClassChara3D, false));
        }

        /// <summary>
        /// Returns the motion last recorded by PlayMotion, ResetMotion or WaitMotionEnd.
        /// </summary>
        public override ClassCharaPrm.MotionType GetMotion()
        {
            return _currentMotion;
        }

        /// <summary>
        /// This character reports no evolve shift and no opponent reversal.
        /// </summary>
        public override bool IsNoEvolveShift()
        {
            return false;
        }

        public override bool IsOpponentReverse()
        {
            return false;
        }
    }
}
