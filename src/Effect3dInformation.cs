/*
 * Attaches configured particle effects to a character model's bones and shows them during chosen
 * motion types. Start maps each bone enum value to a child object found by name, then preloads
 * every entry's effect assets as one group and sets IsLoad when they are ready. Each LateUpdate,
 * every entry instantiates its prefab through a battle vfx sequence, loads and then assigns its
 * particle materials over later frames, and moves the instance to its bone plus rotated offsets.
 * PlayEffect shows entries whose PlayMotionType matches, with an optional delay and timed stop,
 * and UpdateInfo hides shown entries when the motion changes to another type.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using System;
// using Cute.Atlas; (no such namespace; nothing here used it)
using static Cute.Toolbox;
using Wizard.Battle.View.Vfx;
using MotionType = ClassCharaPrm.MotionType;

public class Effect3dInformation : MonoBehaviour
{
    private static Cute.ResourcesManager ResourcesManager { get { return Cute.Toolbox.ResourcesManager; } }
    /// <summary>
    /// One configured effect: its prefab path, bone, offsets, timing and the motion type that plays
    /// it. It owns its spawned instance and load flags, and the owning component drives it by
    /// passing itself in as info.
    /// </summary>
    [System.Serializable]
    public class EffectData
    {
        public GameObject Effect;
        private GameObject _effectInstance;
        private GameObject _attachRoot;
        /// <summary>
        /// Offset is applied in the effect's rotated space, not in world space; see UpdatePosition.
        /// </summary>
        public Vector3 Offset;
        public Vector3 RotateOffset;
        /// <summary>
        /// Seconds to wait before showing the effect; when above zero, Play needs an existing
        /// instance.
        /// </summary>
        public float DelayTime;
        /// <summary>
        /// Seconds the effect stays visible; zero or less leaves it on until UpdateInformation
        /// hides it on a motion change.
        /// </summary>
        public float PlayTime;
        /// <summary>
        /// None, or a bone that Start did not find, attaches the effect to ModelRoot.
        /// </summary>
        public ModelBone AttachBone = ModelBone.None;
        private ModelBone _selectBone = ModelBone.None;
        public MotionType PlayMotionType = MotionType.extra;
        /// <summary>
        /// Last motion passed to UpdateInformation, so hiding happens only when the motion actually
        /// changes.
        /// </summary>
        private MotionType _nowMotionType = ClassCharaPrm.MotionType.idle;
        /// <summary>
        /// May hold a full asset path; LoadEffectInstance strips the folder prefixes below and
        /// ".prefab", leaving a name relative to the effect folder.
        /// </summary>
        public string EffectPath = "";
		private string _testResoucePath="Assets/_Wizard/Resources/";
		private string _testEffectResoucePath = "Model/Effect/";
		private string _resoucePath="Assets/_WizardResources2/Resources/";
		private string _effectResoucePath = "Jpn/Effect/Effects/";

        /// <summary>
        /// True while the instance is shown; UpdatePosition only moves the instance while this is
        /// set.
        /// </summary>
        private bool _isPlay;
        /// <summary>
        /// Incremented by each StopEffect, so only the newest timer hides the effect.
        /// </summary>
        private int _playCount;
        /// <summary>
        /// Set once the instantiate-wait-hide sequence completes, which stops LoadEffectInstance
        /// from queuing it again.
        /// </summary>
        private bool _isLoad;

        /// <summary>
        /// The material steps advance in order across frames: load requested, group loaded (set by
        /// the load callback), shaders assigned.
        /// </summary>
        private bool _isSetShader;
        private bool _isLoadMaterial;
        private bool _isLoadingMaterial;

        /// <summary>
        /// Called from LateUpdate every frame. On the first frame that has an instance, it requests
        /// the materials. On later frames, once they are loaded, it assigns them a single time.
        /// After that it follows the bone while the effect is playing.
        /// </summary>
        public void UpdatePosition(Effect3dInformation info)
        {
            if (Effect != null)
            {
                if (_effectInstance == null)
                {
                    LoadEffectInstance(info);
                }
                else
                {
                    
                    // After a load, Effect points at the instance itself, so the names match and
                    // this branch fires only if Effect is reassigned.
                    if (Effect.name != _effectInstance.name)
                    {
                        LoadEffectInstance(info);
                    }

                    // In a test scene no load is requested, so _isLoadMaterial stays false and
                    // SetParticleShader never runs.
                    if (_isLoadingMaterial == false)
                    {
						if (!info.IsTestScene) 
						{
							LoadParticleMaterials (_effectInstance);
						}
                        _isLoadingMaterial = true;
                    }
                    else
                    {
                        if (_isLoadMaterial && !_isSetShader)
                        {
                            SetParticleShader(_effectInstance);
                            _isSetShader = true;
                        }
                    }
                  
                }
            }

            if (_effectInstance != null && _isPlay)
            {
                // The bone lookup runs again only when AttachBone changes. A bone that Start did
                // not find has no key, so it falls back to ModelRoot. None always maps to ModelRoot.
                if (AttachBone != _selectBone || _attachRoot == null)
                {
                    if (!info._boneList.TryGetValue(AttachBone, out _attachRoot))
                    {
                        _attachRoot = info._boneList[ModelBone.None];
                    }
                    _selectBone = AttachBone;
                }

                Vector3 attachpoint = _attachRoot.transform.position;

                // The rotation is the bone's rotation followed by RotateOffset, and Offset is
                // turned by the result so that it follows the bone. For example, with an identity
                // parent and bone and RotateOffset (0,90,0), an Offset of (0,0,1) places the
                // effect at (1,0,0) from the bone.
                Quaternion rotationOff = Quaternion.Euler(RotateOffset);
                _effectInstance.transform.localRotation = _attachRoot.transform.rotation * rotationOff;
                Vector3 offSetRotation = _effectInstance.transform.rotation * Offset;
                _effectInstance.transform.localPosition = attachpoint + offSetRotation;

            }
        }

        /// <summary>
        /// Destroys the spawned instance, if any; the entry's load flags are left unchanged.
        /// </summary>
        public void DestroyEffect()
        {
            if (_effectInstance != null)
            {
                GameObject.Destroy(_effectInstance);
            }
        }

        /// <summary>
        /// Acts only when there is no instance, the path is non-empty and no load has finished. It
        /// queues a sequence on the battle vfx manager: instantiate, wait 0.1 s, hide. During that
        /// 0.1 s the instance is active and _isPlay is true, so UpdatePosition places it at its
        /// bone before it is hidden until Play shows it.
        /// </summary>
        public void LoadEffectInstance(Effect3dInformation info)
        {
            var player = SequentialVfxPlayer.Create();
            if (_effectInstance == null && EffectPath != "" && !_isLoad)
            {
				// Example: "Assets/_Wizard/Resources/Model/Effect/fire.prefab" becomes
				// "Model/Effect/fire.prefab", then "fire.prefab", then "fire".
				if (EffectPath.Contains(_testResoucePath)) {
					EffectPath = EffectPath.Replace (_testResoucePath, "");
				}

				if (EffectPath.Contains(_testEffectResoucePath)) {
					EffectPath = EffectPath.Replace (_testEffectResoucePath, "");
				}

				if (EffectPath.Contains(_resoucePath)) {
					EffectPath = EffectPath.Replace (_resoucePath, "");
				}

				if (EffectPath.Contains(_effectResoucePath)) {
					EffectPath = EffectPath.Replace (_effectResoucePath, "");
				}

				if (EffectPath.Contains(".prefab")) {
					EffectPath = EffectPath.Replace (".prefab", "");
				}

				string effectPath =  _effectResoucePath + EffectPath;
                string assetPath = ResourcesManager.GetAssetTypePath(EffectPath, ResourcesManager.AssetLoadPathType.Effect2D, false);
				player.Register(Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
                {
                    // Skips while Start's asset group is still loading, or if an earlier queued
                    // sequence already created the instance.
                    if (!info.IsLoad || _effectInstance != null)
                    {
                        return;
                    }

					string path = ResourcesManager.GetAssetTypePath(EffectPath, ResourcesManager.AssetLoadPathType.Effect2D, true);
					UnityEngine.Object prefab = ResourcesManager.LoadObject(path, true, false);
                    _effectInstance = Instantiate(prefab, info.transform.parent) as GameObject;
                    // Pointing Effect at the instance keeps the name check in UpdatePosition from
                    // triggering a reload.
                    Effect = _effectInstance;
                    _effectInstance.SetLayer(0, true);
                    _isPlay = true;

                }));
				player.Register(Wizard.Battle.View.Vfx.WaitVfx.Create(0.1f));
				player.Register(Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
                {
                    // Nothing to hide if the first step skipped; _isLoad then stays false, so a
                    // later call can queue the sequence again.
                    if (_effectInstance == null)
                    {
                        return;
                    }
                    _effectInstance.SetActive(false);
                    _isPlay = false;
                    _isLoad = true;
                }));
				BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx<SequentialVfxPlayer>(player);
            }
        }

        /// <summary>
        /// Fills renderers with the materials loaded by LoadParticleMaterials and returns until
        /// that group has loaded.
        /// </summary>
        public void SetParticleShader(GameObject effectObj)
        {
            if (!_isLoadMaterial)
            {
                return;
            }
           
            Renderer[] renderers = effectObj.transform.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                // Renderers whose names contain "skn_", "emitter" or "null" keep their own
                // materials; LoadParticleMaterials uses the same filter, so only requested
                // materials are fetched here.
                if (!renderers[i].name.Contains("skn_") && !renderers[i].name.Contains("emitter") && !renderers[i].name.Contains("null"))
                {
                    ParticleSystemRenderer particleSystemRenderer = renderers[i] as ParticleSystemRenderer;
                    if(particleSystemRenderer != null)
                    {
                        // A particle renderer named "a&b" gets material "a" as its main material
                        // and "b" as its trail material; without '&' the whole name is the main
                        // material.
                        string[] texName = renderers[i].name.Split('&');
                        if (texName.Length > 1)
                        {
                            particleSystemRenderer.trailMaterial = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(texName[1], ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
                            // Looking the shader up again by its own name rebinds the material to
                            // whatever Shader.Find returns for that name. Reading .material gives
                            // the renderer its own material copy.
                            particleSystemRenderer.trailMaterial.shader = Shader.Find(particleSystemRenderer.trailMaterial.shader.name);
                        }

                        renderers[i].material = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(texName[0], ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
                        renderers[i].material.shader = Shader.Find(renderers[i].material.shader.name);
                    }
                    else
                    {
                        renderers[i].material = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(renderers[i].name, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
                        renderers[i].material.shader = Shader.Find(renderers[i].material.shader.name);
                    }
                  
                }
            }
        }

        private void SetMaterial(Renderer renderer)
        {
            if (renderer.name.Contains("&"))
            {
                string[] texName = renderer.name.Split('&');

                for (int i = 0; i < texName.Length; ++i)
                {
                    string loadTexPath2 = ResourcesManager.GetAssetTypePath(texName[i], ResourcesManager.AssetLoadPathType.Effect2DMaterials);
                    renderer.material = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(renderer.name, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
                    renderer.materials[i].shader = Shader.Find(renderer.materials[i].shader.name);
                }
            }
            else
            {
                string loadTexPath = ResourcesManager.GetAssetTypePath(renderer.name, ResourcesManager.AssetLoadPathType.Effect2DMaterials);
                renderer.material = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(renderer.name, ResourcesManager.AssetLoadPathType.Effect2DMaterials, true), true, false) as Material;
                renderer.material.shader = Shader.Find(renderer.material.shader.name);
            }
        }

        /// <summary>
        /// Collects material asset keys for the same renderers that SetParticleShader fills and
        /// loads them as one group on the battle coroutine runner; the callback sets
        /// _isLoadMaterial. Keys from split names skip empty and repeated entries, while whole
        /// names are added directly.
        /// </summary>
        public void LoadParticleMaterials(GameObject effectObj)
        {
            List<string> loadAssetList = new List<string>();
            Renderer[] renderers = effectObj.transform.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                if (!renderers[i].name.Contains("skn_") && !renderers[i].name.Contains("emitter") && !renderers[i].name.Contains("null"))
                {
                    if (renderers[i].name.Contains("&"))
                    {
                        string[] texName = renderers[i].name.Split('&');
                        for (int j = 0; j < texName.Length; j++)
                        {
                            string key = ResourcesManager.GetAssetTypePath(texName[j], ResourcesManager.AssetLoadPathType.Effect2DMaterials);
                            if (key.IsNotNullOrEmpty() && !loadAssetList.Contains(key))
                            {
                                loadAssetList.Add(key);
                            }
                        }
                    }
                    else
                    {
                        string key = ResourcesManager.GetAssetTypePath(renderers[i].name, ResourcesManager.AssetLoadPathType.Effect2DMaterials);
                        loadAssetList.Add(key);
                    }
                }
            }
            BattleCoroutine.GetInstance().StartCoroutine(ResourcesManager.LoadAssetGroupSync(loadAssetList, () => { _isLoadMaterial = true; }));

        }

        /// <summary>
        /// With PlayMotionType extra and a last motion of idle, a call with extra or a repeated
        /// idle keeps the effect shown. Only a change to some other type hides it.
        /// </summary>
        public void UpdateInformation(MotionType type)
        {
            if (_effectInstance != null && PlayMotionType != type && _nowMotionType != type && _isPlay)
            {
                _effectInstance.SetActive(false);
            }

            _nowMotionType = type;
        }

        /// <summary>
        /// EffectData is not a MonoBehaviour, so its timers run as coroutines on info. Delayed
        /// plays log an error if there is no instance yet, while immediate plays just return.
        /// </summary>
        public void Play(Effect3dInformation info)
        {
            if (DelayTime > 0)
            {
                if (_effectInstance == null)
                {
                    Debug.LogError("Play effect play error! " + EffectPath);
                    return;
                }

                info.StartCoroutine(PlayEffect(info));
            }
            else
            {
                if (_effectInstance == null)
                {
                    return;
                }

                _effectInstance.SetActive(true);
                _isPlay = true;
                if (PlayTime > 0)
                {
                    info.StartCoroutine(StopEffect());
                }

            }
        }

        private IEnumerator PlayEffect(Effect3dInformation info)
        {
            yield return new WaitForSeconds(DelayTime);
            _effectInstance.SetActive(true);
            _isPlay = true;
            if (PlayTime > 0)
            {
                info.StartCoroutine(StopEffect());
            }

        }

        /// <summary>
        /// Example with PlayTime 2: a play at t=0 and a replay at t=1 start two timers. The first
        /// wakes at t=2, sees the count has moved on and exits. The second hides the effect at t=3.
        /// </summary>
        private IEnumerator StopEffect()
        {
            int playId = ++_playCount;
            yield return new WaitForSeconds(PlayTime);
            if (playId != _playCount)
            {
                yield break;
            }
            _effectInstance.SetActive(false);
            _isPlay = false;
        }
    }

    /// <summary>
    /// Serializable wrapper for the entry array; DestroyEffect sets the array to null.
    /// </summary>
    [System.Serializable]
    public class EffectList
    {
        public EffectData[] _effectData;
    }

    #region Bone
    /// <summary>
    /// Values 0 to Bone_Max-1 are searched by name in Start. None (1000) lies outside that range
    /// and is mapped to ModelRoot directly, and Bone_Max only bounds the loop.
    /// </summary>
    public enum ModelBone
    {
        None = 1000,
        Hip = 0,
        Waist,                          // 腰
        Chest,                          // 胸
        Neck,                           // 首
        Head,                           // 頭
        Shoulder_L,                    // 左肩
        Arm_L,                         // 左腕
        Elbow_L,                       // 左肘
        Wrist_L,                       // 左手首
        Shoulder_R,                    // 右肩
        Arm_R,                         // 右腕
        Elbow_R,                       // 右肘
        Wrist_R,                       // 右手首
        Eye_L,                         // 左目
        Eye_R,                         // 右目
        Mouth_Root,                    // 口
        Prop_Under_Root,                // 裾
        Prop_Top_Root,                 // トップス
        Bone_Max
    }
    #endregion

    /// <summary>
    /// Searched first for each bone, then FaceRoot, then PropRoot with "Prop_" removed from the
    /// name, so Prop_Top_Root is looked up as Top_Root.
    /// </summary>
    public GameObject ModelRoot;
    public GameObject FaceRoot;
    public GameObject PropRoot;
    /// <summary>
    /// Built in Start; the None key is always present, and other keys exist only for bones that
    /// were found.
    /// </summary>
    private Dictionary<ModelBone, GameObject> _boneList;

    public EffectList EffectsList;

    public bool FixedEffect;
    public bool SaveButton;
    public bool LoadButton;
    /// <summary>
    /// Set when Start's effect asset group finishes loading, or at once in a test scene; gates
    /// UpdateInfo and instance creation.
    /// </summary>
    public bool IsLoad;
    private string _number = "";
    /// <summary>
    /// In a test scene, Start skips preloading and entries skip material loading.
    /// </summary>
    public bool IsTestScene;

    // Use this for initialization
    void Start()
    {
        // GetChildren matches by substring, depth-first with the node itself checked first, so the
        // first node whose name contains "Hip" becomes the Hip bone.
        _boneList = new Dictionary<ModelBone, GameObject>();

        _boneList.Add(ModelBone.None, ModelRoot);
        for (int i = 0; i < (int)ModelBone.Bone_Max; i++)
        {
            ModelBone key = (ModelBone)i;
            string boneName = key.ToString();
            GameObject childNode = GetChildren(ModelRoot.transform, boneName);
			if (childNode == null) 
			{
				childNode = GetChildren(FaceRoot.transform, boneName);

				if (PropRoot != null) 
				{
					if (childNode == null) 
					{
						string name = boneName.Replace ("Prop_", "");
						childNode = GetChildren (PropRoot.transform, name);
					}
				}
			}


            if (childNode != null)
            {
                _boneList.Add(key, childNode.gameObject);
            }
        }

        // Preloads every entry's effect path as one group; IsLoad turns true in the completion
        // callback.
        if (!IsTestScene) 
        {
            var addList = new List<string>();
            foreach (var effectData in EffectsList._effectData)
            {
                addList.Add(ResourcesManager.GetAssetTypePath(effectData.EffectPath, ResourcesManager.AssetLoadPathType.Effect2D, false));
            }
            StartCoroutine(ResourcesManager.LoadAssetGroupSync(addList, () =>
            {
                IsLoad = true;
            }));
        }
        else
        {
            IsLoad = true;
        }
    }

    /// <summary>
    /// Forwards the motion to each entry so it can hide itself; does nothing until assets are
    /// loaded.
    /// </summary>
    public void UpdateInfo(MotionType type)
    {
        if (!IsLoad)
        {
            return;
        }

        if (EffectsList._effectData == null || EffectsList._effectData.Length == 0)
        {
            return;
        }

        foreach (EffectData effectData in EffectsList._effectData)
        {
            effectData.UpdateInformation(type);
        }
    }

    /// <summary>
    /// Plays each entry whose PlayMotionType matches; there is no IsLoad check, and entries without
    /// an instance return or log as described in Play.
    /// </summary>
    public void PlayEffect(MotionType type)
    {
        if (EffectsList._effectData == null || EffectsList._effectData.Length == 0)
        {
            return;
        }

        foreach (EffectData effectData in EffectsList._effectData)
        {
            if (effectData.PlayMotionType == type)
            {
                effectData.Play(this);
            }
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // LateUpdate runs after the frame's animation, so the bone transforms read here are
        // already posed for this frame.
        if (EffectsList._effectData == null || EffectsList._effectData.Length == 0)
        {
            return;
        }

        foreach (EffectData effectData in EffectsList._effectData)
        {
            effectData.UpdatePosition(this);
        }
    }

    /// <summary>
    /// After the instances are destroyed the array is set to null, so LateUpdate, UpdateInfo and
    /// PlayEffect return early from then on.
    /// </summary>
    public void DestroyEffect()
    {
        if (EffectsList._effectData != null)
        {
            foreach (EffectData effectData in EffectsList._effectData)
            {
                if (effectData != null)
                {
                    effectData.DestroyEffect();
                }
            }


            EffectsList._effectData = null;
        }
    }

    /// <summary>
    /// Depth-first search returning the first node, starting with t itself, whose name contains
    /// boneName; returns null if none does.
    /// </summary>
    private GameObject GetChildren(Transform t, string boneName)
    {
        if (t.gameObject.name.Contains(boneName))
        {
            return t.gameObject;
        }

        if (t.childCount == 0)
        {
            return null;
        }

        for (int i = 0; i < t.childCount; i++)
        {
            GameObject result = GetChildren(t.GetChild(i), boneName);
            if (result != null)
            {
                return result;
            }
        }

        return null;
    }


    public void SaveInfo()
    {
    }

    /// <summary>
    /// Queues a load for every entry and stores number in _number; requires _effectData to be
    /// non-null.
    /// </summary>
    public void LoadInfo(string number = "3604")
    {
        foreach (var effectData in EffectsList._effectData)
        {
            effectData.LoadEffectInstance(this);
        }
        _number = number;
    }
}
