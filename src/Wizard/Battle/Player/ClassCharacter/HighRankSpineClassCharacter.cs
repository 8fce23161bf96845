/*
 * Builds and drives a class character drawn as two Spine skeletons, a front and a back
 * SpineObject, that mostly receive the same animator calls. CreateLoadResouceVfx wraps Load, which
 * assembles the board piece, shield, life icon and both skeletons, fetches the master effect list
 * and leaves the root inactive. PlayMotion switches motions, starts WaitMotionEnd so the face
 * resets when the clip ends, and queues one effect chain per matching EvolveEffects entry with the
 * battle VfxMgr. _currentMotion is the shared state that PlayMotion, ResetMotion and GetMotion
 * read or write. _isAnimation, set by SetAnimationEnable, decides whether PlayMotion animates or
 * only swaps the idle look.
 */
using System;
using System.Collections;
using Spine;
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    public abstract class HighRankSpineClassCharacter : ClassCharacterBase
    {
        /// <summary>
        /// Screen-space fractions for MessagePosition: half the width and 5% of the height, so on a
        /// 1920×1080 screen the message starts from pixel (960, 54) before the UI camera converts
        /// it to world space.
        /// </summary>
        protected readonly float ScreenWidthFraction = 0.5f;
        protected readonly float ScreenHeightFraction = 0.05f;

        /// <summary>
        /// Set once in Load from DataMgr for this side; when true, PlayMotion reacts to evolve
        /// motions even while animation is disabled.
        /// </summary>
        public bool IsEvolveSkin
        {
            get;
            private set;
        }

        protected override Vector3 MessagePosition
        {
            get
            {
                return UIManager.GetInstance().getCamera().ScreenToWorldPoint(new Vector3(Screen.width * ScreenWidthFraction, Screen.height * ScreenHeightFraction, 0));
            }
        }

        /// <summary>
        /// Both objects are created in Load, so members that reach into them need Load to have run
        /// first.
        /// </summary>
        public SpineObject _backSpineObject;
        public SpineObject _frontSpineObject;

        /// <summary>
        /// Last motion accepted by PlayMotion; it starts as idle, ResetMotion returns it to idle,
        /// and GetMotion reports it.
        /// </summary>
        private ClassCharaPrm.MotionType _currentMotion = ClassCharaPrm.MotionType.idle;

        public const string EFFECT_FILE_PATH = "Jpn/Effect/Effects/";
        /// <summary>
        /// Load replaces this list with the master HighRankEffect entry for the skin when one
        /// exists; otherwise it stays empty.
        /// </summary>
        public System.Collections.Generic.List<HighRankEffectInfo> EvolveEffects = new System.Collections.Generic.List<HighRankEffectInfo>();

        /// <summary>
        /// Maps a bone's skeleton-space position to world space. The bone's WorldX/WorldY are
        /// scaled by the given scale, the transform's localPosition scaled by its lossyScale is
        /// subtracted, and the result is rotated by the transform's Euler angles and added to its
        /// world position. The bone point's z is always 0.
        /// </summary>
        public static Vector3 BoneWorldToGlobalPosConsiderRotate(Bone _bone,
                                                                 Transform _position,
                                                                 Vector3 _lossyScale)
        {
            return _position.position + Quaternion.Euler(_position.eulerAngles) * (Vector3.Scale(new Vector3(_bone.WorldX, _bone.WorldY, 0), _lossyScale) - Vector3.Scale(_position.localPosition, _position.lossyScale));
        }

        /// <summary>
        /// Coroutine that keeps an effect pinned to a bone of the front or back skeleton, one pass
        /// per frame, until this object, the skeleton object or the effect compares equal to null.
        /// Position, rotation and scale tracking are independent. The position step runs on every
        /// pass whatever the flags, so a bone must be passed.
        /// </summary>
        public IEnumerator TrackTarget(bool isFront, GameObject effect, Vector3 absolutePosition, bool _followX = true, bool _followY = true, Bone bone = null, bool trackRotation = false, Transform traskScale = null, float _coefficient = 1.0f)
        {
            GameObject spine = isFront ? _frontSpineObject._spineObject : _backSpineObject._spineObject;
            var effectTransform = effect.transform;
            // Captured once, so scale tracking multiplies the effect's starting scale instead of
            // compounding each frame.
            Vector3 baseLocalScale = effectTransform.localScale;
            while (true)
            {
                if (null == this || null == spine || null == effectTransform)
                {
                    yield break;
                }

                // With both flags true, x and y follow. With followX false, only y follows. With
                // only followY false, only x follows. With both false the second branch is taken,
                // so y still follows.
                if (_followX && _followY)
                {
                    effectTransform.position = BoneWorldToGlobalPosConsiderRotate(bone, spine.transform, spine.transform.lossyScale);
                }
                else if (!_followX)
                {
                    var position = effectTransform.position;
                    position.y = BoneWorldToGlobalPosConsiderRotate(bone, spine.transform, spine.transform.lossyScale).y;
                    effectTransform.position = position;
                }
                else if (!_followY)
                {
                    var position = effectTransform.position;
                    position.x = BoneWorldToGlobalPosConsiderRotate(bone, spine.transform, spine.transform.lossyScale).x;
                    effectTransform.position = position;
                }

                if (trackRotation && null != bone)
                {
                    // The sign is -1 when an odd number of the skeleton ScaleX, skeleton ScaleY
                    // and spine localScale.x is negative. ScaleX -1 alone gives -1, while ScaleX
                    // -1 with localScale.x -1 gives 1. The bone's world rotation is mirrored by
                    // this sign and only the z angle is replaced.
                    var coefficient = bone.Skeleton.ScaleX < 0f ^ bone.Skeleton.ScaleY < 0f ^ spine.transform.localScale.x < 0f ? -1f : 1f;
                    var euler = effectTransform.localRotation.eulerAngles;
                    effectTransform.localRotation = Quaternion.Euler(euler.x, euler.y, bone.WorldRotationX * coefficient);
                }

                if (traskScale != null)
                {
                    // Starting scale times _coefficient, multiplied per axis by the tracked
                    // transform's local scale; base (1,1,1), coefficient 2 and tracked (0.5,1,1)
                    // give (1,2,2).
                    effectTransform.localScale = Vector3.Scale(baseLocalScale * _coefficient, traskScale.localScale);
                }

                // Yield one frame so the effect is updated once per frame.
                yield return null;
            }
        }

        /// <summary>
        /// Motions that PlayMotion starts directly with Animator.Play instead of a trigger, and
        /// whose effects are not parented to the front skeleton.
        /// </summary>
        public static bool IsEvolveMotion(ClassCharaPrm.MotionType motionType)
        {
            switch (motionType)
            {
                case ClassCharaPrm.MotionType.z_pose4:
                case ClassCharaPrm.MotionType.z_pose5:
                case ClassCharaPrm.MotionType.wait_pose:
                case ClassCharaPrm.MotionType.extra:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Opponent reactions, checked only on PlayMotion's disabled-animation path, where they are
        /// handled like evolve motions.
        /// </summary>
        public static bool IsOpponentEvolveMotion(ClassCharaPrm.MotionType motionType)
        {
            switch (motionType)
            {
                case ClassCharaPrm.MotionType.opponentBrave:
                case ClassCharaPrm.MotionType.opponentSmile:
                case ClassCharaPrm.MotionType.opponentJoy:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Two paths, chosen by _isAnimation. While animation is disabled, only an evolve skin
        /// reacts, by latching evolve motions and restarting z_idle; all other requests are ignored
        /// and no effects play. While animation is enabled, the motion is started on both skeletons
        /// and the effects registered for it are queued.
        /// </summary>
        public override void PlayMotion(ClassCharaPrm.MotionType motionType)
        {
            // Motion requests are dropped while the battle is recovering.
            if (BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            // With neither animator there is nothing to play; either one alone is enough to
            // continue.
            if (null == _frontSpineObject._animator && null == _backSpineObject._animator)
            {
                return;
            }

            if (!_isAnimation)
            {
                if (IsEvolveSkin)
                {
                    bool isEvolveMotion = IsEvolveMotion(motionType);
                    bool isOpponentEvolveMotion = IsOpponentEvolveMotion(motionType);
                    if (isEvolveMotion || isOpponentEvolveMotion)
                    {
                        // 演出が行われていてアニメーションをしないときはidleアニメの見た目を変更する
                        _currentMotion = motionType;
                        if (null != _frontSpineObject._animator)
                        {
                            Animator animator = _frontSpineObject._animator;
                            // Restarts z_idle at the current normalized time so the loop keeps its
                            // phase.
                            animator.Play(ClassCharaPrm.MotionType.z_idle.ToString(), 0, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        }

                        if (null != _backSpineObject._animator)
                        {
                            Animator animator = _backSpineObject._animator;
                            animator.Play(ClassCharaPrm.MotionType.z_idle.ToString(), 0, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        }

                        return;
                    }
                    else if (ClassCharaPrm.MotionType.z_idle == motionType)
                    {
                        // Only the first z_idle after a different motion restarts the clip from 0;
                        // repeated z_idle calls leave it running.
                        if (_currentMotion != motionType)
                        {
                            // 演出が行われていない場合はEvlove状態の固定を解除する
                            _currentMotion = motionType;
                            if (null != _frontSpineObject._animator)
                            {
                                _frontSpineObject._animator.Play(ClassCharaPrm.MotionType.z_idle.ToString(), 0, 0f);
                            }

                            if (null != _backSpineObject._animator)
                            {
                                _backSpineObject._animator.Play(ClassCharaPrm.MotionType.z_idle.ToString(), 0, 0f);
                            }
                        }
                    }
                }

                return;
            }

            _currentMotion = motionType;

            bool isEvolve = IsEvolveMotion(motionType);
            // Non-evolve motions go through animator triggers; evolve motions skip the trigger and
            // are played directly below.
            if (null != _frontSpineObject._animator && !isEvolve)
            {
                _frontSpineObject._animator.SetTrigger(motionType.ToString());
            }

            if (null != _backSpineObject._animator && !isEvolve)
            {
                _backSpineObject._animator.SetTrigger(motionType.ToString());
            }

            // Animatorが切り替わるからアニメーションはCoroutineが終わってから呼ばないと切り替わらない
            BattleCoroutine.GetInstance().StartCoroutine(WaitMotionEnd());

            if (isEvolve)
            {
                // Starting one frame in, e.g. 1/30 s for a 30 fps clip. The frame rate comes from
                // the front animator, or from the back one when there is no front animator.
                Animator clipAnimator = null != _frontSpineObject._animator ? _frontSpineObject._animator : _backSpineObject._animator;
                // The frame rate comes from the first clip of layer 0's current state, which must
                // exist. One divided by it is passed as Play's normalized time, so 60 fps gives
                // about 0.0167.
                float delay = 1.0f / clipAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.frameRate;

                if (null != _frontSpineObject._animator)
                {
                    _frontSpineObject._animator.Play(motionType.ToString(), 0, delay);
                }

                if (null != _backSpineObject._animator)
                {
                    _backSpineObject._animator.Play(motionType.ToString(), 0, delay);
                }
            }

            if (BattleManagerBase.GetIns() == null)
            {
                new BattleResourceMgr();
            }
            else
            {
                BattleResourceMgr battleResourceMgr = BattleManagerBase.GetIns().BattleResourceMgr;
            }

            // A sequential player wraps one parallel player, so each matching effect runs its own
            // chain side by side with the others.
            SequentialVfxPlayer effectPlayer = SequentialVfxPlayer.Create();

            ParallelVfxPlayer parallelEffectPlayer = ParallelVfxPlayer.Create();

            var effectTransform = null != _frontSpineObject._spineObject ? _frontSpineObject._spineObject.transform : _backSpineObject._spineObject.transform;
            foreach (HighRankEffectInfo effect in EvolveEffects)
            {
                // Entries for other motions, and entries with an empty prefab name, produce
                // nothing.
                if (!effect.IsEffectMotion(motionType))
                {
                    continue;
                }

                if ("" == effect.Prefab)
                {
                    continue;
                }

                // The prefab is loaded from the 2D effect path and instantiated inactive;
                // SkinEffectVfx receives it later through a callback.
                UnityEngine.Object effectPrefab = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(effect.Prefab, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true);
                GameObject instantiateObject = UnityEngine.Object.Instantiate(effectPrefab) as GameObject;
                EffectBattle effObject = instantiateObject.AddComponent<EffectBattle>();
                effObject.gameObject.SetActive(false);
                // Effects for non-evolve motions become children of the front skeleton; effects
                // for evolve motions are not parented here.
                if (!isEvolve)
                {
                    effObject.transform.SetParent(_frontSpineObject._skeletonMecanim.transform);
                }

                SequentialVfxPlayer eventPlayer = SequentialVfxPlayer.Create();
                if (BattleManagerBase.GetIns() != null)
                {
                    // Shader setup is the first step of each chain and happens only inside a
                    // battle. A player whose skin is in Global.PreLoadSkinId gets only the UI
                    // particle shader; every other case uses SetUIParticleShader with an empty
                    // callback.
                    if (Global.PreLoadSkinId.Contains(GetSkinId()) && this is PlayerHighRankSpineClassCharacter)
                    {
                        eventPlayer.Register(InstantVfx.Create(() =>
                                                               {
                                                                   GameMgr.GetIns().GetEffectMgr().SetOnlyUIParticleShader(effObject.gameObject);
                                                               }));
                    }
                    else
                    {
                        eventPlayer.Register(InstantVfx.Create(() =>
                                                               {
                                                                   GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effObject.gameObject, () =>
                                                                                                                                             {
                                                                                                                                             }, true, false);
                                                               }));
                    }
                }

                if (effect.Delay > 0)
                {
                    // Delay counts frames at 30 per second, so Delay 15 waits 0.5 s before the
                    // effect step.
                    eventPlayer.Register(WaitVfx.Create(effect.Delay / 30f));
                }

                // DelaySetupVfx creates the SkinEffectVfx only when the chain reaches it, after
                // the shader step and any wait.
                eventPlayer.Register(new DelaySetupVfx(() => new SkinEffectVfx(() => effObject, effectTransform, effect.Layer, isEvolve)));

                // With a bone name, tracking starts after the effect step and follows the front
                // skeleton on both axes, without rotation or scale tracking.
                if (effect.TargetBoneName != "")
                {
                    eventPlayer.Register(InstantVfx.Create(() =>
                                                           {
                                                               BattleCoroutine.GetInstance().StartCoroutine(
                                                                   TrackTarget(true,
                                                                               effObject.gameObject,
                                                                               Vector3.zero,
                                                                               true,
                                                                               true,
                                                                               _frontSpineObject._skeletonMecanim.Skeleton.FindBone(effect.TargetBoneName),
                                                                               false)
                                                               );
                                                           }));
                }

                parallelEffectPlayer.Register(eventPlayer);
            }

            effectPlayer.Register(parallelEffectPlayer);

            // Outside a battle the chains are built but never registered, so none of them run.
            if (BattleManagerBase.GetIns() != null)
            {
                BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(effectPlayer);
            }
        }

        /// <summary>
        /// Clears the latched motion and restarts idle from time 0 on both skeletons; unlike
        /// PlayMotion, it does not check recovery or _isAnimation.
        /// </summary>
        public override void ResetMotion()
        {
            _currentMotion = ClassCharaPrm.MotionType.idle;

            if (null != _frontSpineObject._animator)
            {
                _frontSpineObject._animator.Play(ClassCharaPrm.MotionType.idle.ToString(), 0, 0);
            }

            if (null != _backSpineObject._animator)
            {
                _backSpineObject._animator.Play(ClassCharaPrm.MotionType.idle.ToString(), 0, 0);
            }
        }

        public override ClassCharaPrm.MotionType GetMotion()
        {
            return _currentMotion;
        }

        /// <summary>
        /// Builds the whole character under a new ClassCharacterRoot in Battle3DContainer and
        /// leaves it inactive. It reads BattleManagerBase.GetIns() without a null check, so it must
        /// run inside a battle. Subclass hooks such as SetUpAnchor, AttachOtherUI, GetPosition and
        /// GetShieldPosition decide side-specific placement.
        /// </summary>
        private void Load()
        {
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            ClassCharacterMasterData data = dataMgr.GetCharaPrmByCharaId(GetCharaId());

            bool isPlayer = this is PlayerHighRankSpineClassCharacter;
            IsEvolveSkin = GameMgr.GetIns().GetDataMgr().IsEvolveSkin(isPlayer);

            ClassCardCreator classCardCreator = new ClassCardCreator(Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(data.path, Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh)));
            GameObject           rootObj            = classCardCreator.LoadRootObject();

            int skinId = GetSkinId();

            GameObject clickObj = NGUITools.AddChild(BattleManagerBase.GetIns().Battle3DContainer);
            clickObj.name = "ClassCharacterRoot";

            var clone = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(rootObj, clickObj);

            SetUpAnchor(clickObj);
            AttachOtherUI(clickObj);

            GameObject classObj       = clone.transform.Find("ClassObj").gameObject;
            GameObject boxCollider    = clone.transform.Find("Collider").gameObject;
            var        boxColliderObj = boxCollider.transform;
            // The clone becomes this character's GameObject, and _initPosition stores its world
            // position after GetPosition is applied.
            GameObject = clone;
            GameObject.tag = GetTagName();
            GameObject.transform.localPosition = GetPosition();
            _initPosition = GameObject.transform.position;

            // This scale is overwritten later by the fixed (80, 80, 25), which is the one that
            // remains.
            classObj.transform.localScale = Global.CLASS_BATTLE_SCALE;

            classObj.tag = GetTagName();
            boxCollider.tag = GetTagName();

            Transform classTransform = classObj.transform.Find("Class");
            // Mesh names are built from the skin id: skin 3 loads md_Encampment_3_Base here and
            // md_Encampment_3_Outside for the first child. The two parts go on layers 15 and 10.
            classTransform.GetComponent<MeshFilter>().sharedMesh = (Mesh)Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(string.Concat("md_Encampment_", skinId.ToString(), "_Base"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh));
            MotionUtils.SetLayerAll(classTransform.gameObject, 15);

            Transform classOutTransform = classTransform.transform.GetChild(0);
            classOutTransform.GetComponent<MeshFilter>().sharedMesh = (Mesh)Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_Encampment_" + skinId.ToString() + "_Outside", Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh));
            MotionUtils.SetLayerAll(classOutTransform.gameObject, 10);

            boxColliderObj.tag = GetTagName();

            CardTemplate cardTemp = clone.AddComponent<CardTemplate>();
            cardTemp.CardWrapObjTemp = classObj;

            cardTemp.Collider = boxColliderObj.GetComponent<BoxCollider>();

            var transform = classTransform.transform;
            transform.localRotation = ConvertBackPanelRotation(transform.localRotation);

            GameObject shield = classObj.transform.Find("Shield").gameObject;
            shield.GetComponent<MeshFilter>().sharedMesh = (Mesh)Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_Encampment_Shield", Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh));
            // These are shared assets, so setting mainTexture on the shared material affects every
            // renderer that uses it.
            shield.GetComponent<MeshRenderer>().sharedMaterial = (Material)Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("mt_Encampment_Shield", Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial));
            shield.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = (Texture)Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Encampment_Shield", Cute.ResourcesManager.AssetLoadPathType.ClassCharaTexture));
            shield.transform.localPosition = GetShieldPosition();
            shield.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
            GameMgr.GetIns().GetEffectMgr().SetParticleShader(shield);

            MeshRenderer classMeshRend = classTransform.GetComponent<MeshRenderer>();
            MeshRenderer classOutMeshRend = classTransform.transform.GetChild(0).GetComponent<MeshRenderer>();
            var classFrameMesh = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("mt_Encampment_" + skinId.ToString() + "_Frame", Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial)) as Material;

            // The frame material is optional; when it does not load, no frame texture is set and
            // null is passed on to the setup call.
            if (classFrameMesh != null)
            {
                classFrameMesh.mainTexture = (Texture)Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Encampment_" + skinId.ToString() + "_Frame", Cute.ResourcesManager.AssetLoadPathType.ClassCharaFrameTexture));
            }

            var classMesh = (Material)Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(GetTextureName(), Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial));
            // The color texture name is ClassColorId padded to two digits, so 3 becomes 03.
            classMesh.mainTexture = (Texture)Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(data.ClassColorId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaEncampment));

            CardCreatorBase.SetupClassMaterialToCenterCharacterMesh(
                classMeshRend,
                classOutMeshRend,
                classMesh,
                classFrameMesh);

            shield.SetActive(true);

            SBattleLoad _sBattleLoad = BattleManagerBase.GetIns().SBattleLoad;

            var maskImageObj = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("cmn_frame_class_1", Cute.ResourcesManager.AssetLoadPathType.Effect2D, true));
            GameObject maskImage = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(maskImageObj, BattleManagerBase.GetIns().Battle3DContainer);

            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(maskImage, null, true, true);

            // The mask frame is reparented under classObj, kept inactive and stored on the
            // CardTemplate as FrameEffectNormal.
            maskImage.transform.parent = classObj.transform;
            maskImage.transform.localPosition = new Vector3(0, 0.1f, 0.15f);
            maskImage.transform.localRotation = GetMaskImageRotation();
            maskImage.transform.localScale = new Vector3(6.4f, 6.4f, 20.48f);
            maskImage.SetActive(false);
            cardTemp.FrameEffectNormal = maskImage;

            GameObject lifeObj = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(_sBattleLoad.LifePoolIcon, BattleManagerBase.GetIns().Battle3DContainer);
            lifeObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            lifeObj.transform.parent = shield.transform;
            lifeObj.transform.localPosition = GetLifeIconPosition();

            classObj.transform.localScale = new Vector3(80f, 80f, 25f);
            boxCollider.transform.localScale = new Vector3(80f, 80f, 25f);

            // The life label starts from the Life of the card parameter with id 0.
            CardParameter cardParam = CardMaster.GetInstanceForBattle().GetCardParameterFromId(0);

            UILabel lifeLabelTemp = lifeObj.transform.Find("LifeLabel").GetComponent<UILabel>();

            cardTemp.LifeLabelTemp = lifeLabelTemp;
            lifeLabelTemp.text = cardParam.Life.ToString();

            _frontSpineObject = new SpineObject();
            // Both skeletons load from the same skin id and parent, differing only in the final
            // flag, which is true for the back object.
            _frontSpineObject.LoadAndSet(skinId.ToString(), this, classObj.transform, false);

            _backSpineObject = new SpineObject();
            _backSpineObject.LoadAndSet(skinId.ToString(), this, classObj.transform, true);

            var classId = "class_" + skinId;
            // The effect table key is class_ followed by the skin id, for example class_3; with no
            // entry, EvolveEffects keeps its current list.
            if (Data.Master.HighRankEffect.ContainsKey(classId))
            {
                EvolveEffects = Data.Master.HighRankEffect[classId];
            }

            GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/EmotionMessage");
            _emotionLabel = NGUITools.AddChild(BattleManagerBase.GetIns().BtlUIContainer, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/EmotionMessage"));
            _emotionLabel.transform.Find("Scale").GetComponent<UIPanel>().depth = GetEmoteLabelDepth();
            _emotionLabel.SetActive(false);

            GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/EnvironmentMessage");
            _enviromentLabel = NGUITools.AddChild(BattleManagerBase.GetIns().BtlUIContainer, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/EnvironmentMessage"));
            _enviromentLabel.SetActive(false);

            GameObject.SetActive(false);
        }

        /// <summary>
        /// Defers Load into an InstantVfx, so resources are built when the vfx system plays it
        /// rather than when this is called.
        /// </summary>
        public override VfxBase CreateLoadResouceVfx()
        {
            return InstantVfx.Create(() =>
                                     {
                                         Load();
                                     });
        }

        public override void ClearResourceObject()
        {
            if (_frontSpineObject != null)
            {
                _frontSpineObject.Clear();
            }

            if (_backSpineObject != null)
            {
                _backSpineObject.Clear();
            }
        }

        protected override IEnumerator WaitReturnFrame()
        {
            // The back skeleton runs as its own coroutine; the caller waits only for the front
            // one.
            BattleCoroutine.GetInstance().StartCoroutine(_backSpineObject.WaitReturnFrame(GetSpinePosition()));
            yield return _frontSpineObject.WaitReturnFrame(GetSpinePosition());
        }

        public override void OutFrame()
        {
            // Ignored while animation is disabled.
            if (!_isAnimation)
            {
                return;
            }

            _frontSpineObject.OutFrame();
            _backSpineObject.OutFrame();
        }

        public override void SetTrigger(string triggerName)
        {
            // Assumes both skeletons have an animator; unlike PlayMotion, there are no null checks
            // here.
            _frontSpineObject._animator.SetTrigger(triggerName);
            _backSpineObject._animator.SetTrigger(triggerName);
        }

        public override IEnumerator WaitChangeFace(ClassCharaPrm.FaceType faceType)
        {
            // Waits one frame before applying the face name to both skeletons.
            yield return null;

            string faceTypeStr = faceType.ToString();

            _frontSpineObject.WaitChangeFace(faceTypeStr);
            _backSpineObject.WaitChangeFace(faceTypeStr);
        }

        public override void SetAnimationEnable(bool enable)
        {
            // Each skeleton gets the new flag, the previous flag, IsEvolveSkin, and whether this
            // side's battle player has an evolved skin; outside a battle that last value is false.
            bool oldIsAnimation = _isAnimation;
            _isAnimation = enable;

            BattleManagerBase battleManager = BattleManagerBase.GetIns();
            bool isPlayerMagic = this is PlayerHighRankSpineClassCharacter;
            bool isEvolved = false;
            if (null != battleManager)
            {
                isEvolved = battleManager.GetBattlePlayer(isPlayerMagic).IsSkinEvolved;
            }

            _frontSpineObject.SetAnimationEnable(_isAnimation, oldIsAnimation, IsEvolveSkin, isEvolved);
            _backSpineObject.SetAnimationEnable(_isAnimation, oldIsAnimation, IsEvolveSkin, isEvolved);
        }

        public override bool IsAnimationEnable()
        {
            return _isAnimation;
        }

        /// <summary>
        /// Waits one frame so the animator has entered the new state, then waits for that state's
        /// length, halved for idle, minus two frame times. A 2 s idle at 0.016 s per frame waits 1
        /// − 0.032 = 0.968 s before the face returns to skin_01. Without a front animator, the wait
        /// is only the negative frame correction.
        /// </summary>
        public override IEnumerator WaitMotionEnd()
        {
            yield return null;

            float waitMotionTime = 0;

            if (null != _frontSpineObject._animator)
            {
                if (GetCurrentClipIsName(ClassCharaPrm.MotionType.idle))
                {
                    waitMotionTime = _frontSpineObject._animator.GetCurrentAnimatorStateInfo(0).length * 0.5f;
                }
                else
                {
                    waitMotionTime = _frontSpineObject._animator.GetCurrentAnimatorStateInfo(0).length;
                }
            }

            waitMotionTime -= Time.deltaTime * 2;
            yield return new WaitForSeconds(waitMotionTime);

            ChangeFace(ClassCharaPrm.FaceType.skin_01);
        }

        public override void ChangeFace(ClassCharaPrm.FaceType faceType)
        {
            // Face changes are skipped outside a battle, during recovery, while animation is
            // disabled, or before the front skeleton has loaded; otherwise WaitChangeFace applies
            // the change a frame later.
            if (BattleManagerBase.GetIns() == null || BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            if (!_isAnimation)
            {
                return;
            }

            if (null == _frontSpineObject._skeletonMecanim)
            {
                return;
            }

            BattleCoroutine.GetInstance().StartCoroutine(WaitChangeFace(faceType));
        }

        /// <summary>
        /// Length in seconds of the front animator's current layer-0 state, or 0 without a front
        /// animator; the back skeleton is not consulted.
        /// </summary>
        public override float GetCurrentClipTime()
        {
            if (null == _frontSpineObject._animator)
            {
                return 0f;
            }

            return _frontSpineObject._animator.GetCurrentAnimatorStateInfo(0).length;
        }

        /// <summary>
        /// Compares the front animator's current layer-0 state name with the motion name; false
        /// without a front animator.
        /// </summary>
        public override bool GetCurrentClipIsName(ClassCharaPrm.MotionType  motionType)
        {
            if (null == _frontSpineObject._animator)
            {
                return false;
            }
            return _frontSpineObject._animator.GetCurrentAnimatorStateInfo(0).IsName(motionType.ToString());
        }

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
