/*
 * Shows the secret boss information dialog. Create instantiates the layout prefab, places it in a
 * medium close dialog with an OK button, then calls Initialize on the prefab's component.
 * Initialize shows a center loading indicator, loads the dialog texture asynchronously, then
 * assigns the texture and closes the indicator. The loaded path is kept in _loadPath and released
 * when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;


namespace Wizard
{
    using static Cute.Toolbox;
    /// <summary>
    /// シークレットボス情報ダイアログ
    /// </summary>
    public class SecretBossInfoDialog : MonoBehaviour
    {
        #region リソースパス取得

        /// <summary>
        /// Paths loaded by this dialog. OnDestroy releases them as a group.
        /// </summary>
        List<string> _loadPath = new List<string>();

        private string GetTexturePath(bool isFetch)
        {
            return ResourcesManager.GetAssetTypePath("secretboss_selectdeck_dialog", ResourcesManager.AssetLoadPathType.UiOtherTexture, isFetch);
        }

        #endregion

        private void OnDestroy()
        {
            ResourcesManager.RemoveAssetGroup(_loadPath);
            _loadPath.Clear();
        }

        [SerializeField]
        private UITexture _texture;

        /// <summary>
        /// Static entry point. The prefab must carry a SecretBossInfoDialog component, because
        /// GetComponent's result is used without a null check.
        /// </summary>
        public static void Create()
        {
            GameObject obj = Instantiate(Resources.Load("UI/layoutParts/BossRush/SecretBossInfoDialog")) as GameObject;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("BossRush_0032"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetObj(obj);

            // 初期化
            SecretBossInfoDialog infoDialog = obj.GetComponent<SecretBossInfoDialog>();
            infoDialog.Initialize();
        }

        private void Initialize()
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false);

            StartCoroutine(LoadResource(() =>
            {
                _texture.mainTexture = ResourcesManager.LoadObject<Texture>(GetTexturePath(true));
                UIManager.GetInstance().closeInSceneCenterLoading(true);
            }));
        }

        private IEnumerator LoadResource(System.Action onFinish)
        {
            // The path is kept in _loadPath before loading starts, so OnDestroy releases it even
            // if the dialog closes before loading finishes.
            _loadPath.Add(GetTexturePath(false));

            // The asset-group load runs as a coroutine on the UIManager instance. This coroutine
            // waits for it and then runs the callback.
            yield return UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadPath));
            onFinish.Call();
        }
    }
}
