/*
 * Title panels for the chapter selection screen. One shows the team-formation character's story
 * image and class info; the other shows a section name over a base image. Each loads its texture
 * asynchronously after Init and exposes IsFinishInit so callers can wait for it. Each also records
 * the asset paths it loaded and releases them when destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard.Story.ChapterSelection
{
    /// <summary>
    /// タイトルパネル(ストーリー選択に表示されるキャラ(仲間編成時)やシナリオ名)
    /// </summary>
    public abstract class TitlePanelBase : MonoBehaviour
    {
        /// <summary>
        /// False from Init until the texture is assigned.
        /// </summary>
        public abstract bool IsFinishInit { get; }
    }

    /// <summary>
    /// キャラタイトルパネル
    /// </summary>
    public class CharaInfoPanel : TitlePanelBase
    {
        [SerializeField] UITexture _charaTexture = null;
        [SerializeField] ClassInfoParts _charaInfo = null;
        [SerializeField] BoxCollider[] _charaTextureColliders = null;

        bool _isFinishInit = false;
        public override bool IsFinishInit => _isFinishInit;

        /// <summary>
        /// Asset paths loaded by this panel, released as a group in OnDestroy.
        /// </summary>
        readonly List<string> _loadedAssets = new List<string>();

        void OnDestroy()
        {
            UnloadAssets();
        }

        void UnloadAssets()
        {
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        /// <summary>
        /// Class info is filled at once while the image loads in a coroutine. The texture colliders
        /// start disabled, and only SetTextureBoxColliderActive turns them back on.
        /// </summary>
        public void Init(int charaId)
        {
            _isFinishInit = false;
            _charaInfo.InitByCharaId(charaId);
            StartCoroutine( InitCoroutine(charaId) );
            SetTextureBoxColliderActive(false);
        }

        IEnumerator InitCoroutine(int charaId)
        {
            var strCharaId = charaId.ToString();
            // The path built with false is loaded and recorded for release; the path built with
            // true is then used to fetch the Texture object.
            var asset = Toolbox.ResourcesManager.GetAssetTypePath(strCharaId, ResourcesManager.AssetLoadPathType.ClassCharaStory, false);
            yield return Toolbox.ResourcesManager.LoadAssetAsync(asset);
            _loadedAssets.Add(asset);

            _charaTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(strCharaId, ResourcesManager.AssetLoadPathType.ClassCharaStory, true), true);
            _isFinishInit = true;
        }

        public void SetTextureBoxColliderActive(bool isEnabled)
        {
            foreach (var collider in _charaTextureColliders)
            {
                collider.enabled = isEnabled;
            }
        }
    }

    /// <summary>
    /// 章タイトルパネル
    /// </summary>
    public class SectionInfoPanel : TitlePanelBase
    {
        /// <summary>
        /// Passed where the character panel passes a character id, so the base image uses the same
        /// asset type.
        /// </summary>
        static readonly string BASE_TEXTURE_ID = "0";

        [SerializeField] UITexture _baseTexture = null;
        [SerializeField] UILabel _sectionNameLabel = null;

        bool _isFinishInit = false;
        public override bool IsFinishInit => _isFinishInit;

        readonly List<string> _loadedAssets = new List<string>();

        void OnDestroy()
        {
            UnloadAssets();
        }

        void UnloadAssets()
        {
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        /// <summary>
        /// The label is set immediately; only the base texture waits on the load.
        /// </summary>
        public void Init(string sectionName)
        {
            _isFinishInit = false;
            _sectionNameLabel.text = sectionName;
            StartCoroutine(InitCoroutine());
        }

        IEnumerator InitCoroutine()
        {
            var asset = Toolbox.ResourcesManager.GetAssetTypePath(BASE_TEXTURE_ID, ResourcesManager.AssetLoadPathType.ClassCharaStory, false);
            yield return Toolbox.ResourcesManager.LoadAssetAsync(asset);
            _loadedAssets.Add(asset);

            _baseTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(BASE_TEXTURE_ID, ResourcesManager.AssetLoadPathType.ClassCharaStory, true), true);
            _isFinishInit = true;
        }
    }
}
