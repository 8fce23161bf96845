/*
 * Shows rank list images in a medium dialog with an OK button. Create instantiates the prefab from
 * Resources, builds the dialog with a title chosen by DisplayType, runs Initialize and then hands
 * the object to the dialog. Initialize assigns textures for the requested type and, for All,
 * attaches a format switch to the title whose callback runs UpdateFormat again. UpdateFormat hides
 * all three images and shows the one matching the category. GetResourceList returns the same asset
 * paths with isFetch false, so callers can preload them before Create.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    public class ProfileRankList : MonoBehaviour
    {
        [SerializeField]
        private UITexture _rotationRank;
        [SerializeField]
        private UITexture _unlimitedRank;
        [SerializeField]
        private UITexture _crossoverRank;

        private const string RANK_LIST_TEX_NAME = "list_rank";
        private const string CROSS_OVER_TEX_NAME = "list_rank_cross_over";
        /// <summary>
        /// Local offset of the format switch, which is attached to the dialog's title label.
        /// </summary>
        private static readonly Vector3 FORMAT_CHANGE_UI_POSITION = new Vector3(-361f, 45f, 0f);

        public enum DisplayType
        {
            Default,
            Crossover,
            // 両形式共通
            All,
        }

        /// <summary>
        /// Example: All returns two paths, the rank list followed by the crossover list; Default or
        /// Crossover returns one.
        /// </summary>
        public static System.Collections.Generic.List<string> GetResourceList(ProfileRankList.DisplayType type)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            if (type == ProfileRankList.DisplayType.Default || type == ProfileRankList.DisplayType.All)
            {
                list.Add(Toolbox.ResourcesManager.GetAssetTypePath(RANK_LIST_TEX_NAME, ResourcesManager.AssetLoadPathType.UilangOtherTexture, false));
            }
            if (type == ProfileRankList.DisplayType.Crossover || type == ProfileRankList.DisplayType.All)
            {
                list.Add(Toolbox.ResourcesManager.GetAssetTypePath(CROSS_OVER_TEX_NAME, ResourcesManager.AssetLoadPathType.UilangOtherTexture, false));
            }
            return list;
        }

        public static void Create(ProfileRankList.DisplayType type)
        {
            // The layout prefab is loaded through Resources; only its textures go through the
            // resource manager.
            GameObject obj = Instantiate(Resources.Load("UI/layoutParts/MyPage/ProfileRankList")) as GameObject;
            ProfileRankList rankList = obj.GetComponent<ProfileRankList>();
            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
            dialogBase.SetSize(DialogBase.Size.M);
            dialogBase.SetTitleLabel(ProfileRankList.GetTitleText(type));
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            // Initialize runs before SetObj, so textures and the format switch are in place before
            // the object is given to the dialog.
            rankList.Initialize(dialogBase, type);
            dialogBase.SetObj(obj);
        }

        private void Initialize(DialogBase dialog, ProfileRankList.DisplayType type)
        {
            ResourcesManager resourcesManager = Toolbox.ResourcesManager;
            if (type == ProfileRankList.DisplayType.Default || type == ProfileRankList.DisplayType.All)
            {
                // Rotation and unlimited are both given the same rank list texture; only which one
                // is active differs.
                this._rotationRank.mainTexture = (resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(RANK_LIST_TEX_NAME, ResourcesManager.AssetLoadPathType.UilangOtherTexture, true), true, false) as Texture);
                this._unlimitedRank.mainTexture = (resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(RANK_LIST_TEX_NAME, ResourcesManager.AssetLoadPathType.UilangOtherTexture, true), true, false) as Texture);
            }
            if (type == ProfileRankList.DisplayType.Crossover || type == ProfileRankList.DisplayType.All)
            {
                this._crossoverRank.mainTexture = (resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(CROSS_OVER_TEX_NAME, ResourcesManager.AssetLoadPathType.UilangOtherTexture, true), true, false) as Texture);
            }
            // The switch is created only for All and offers Rotation and Crossover as its two
            // categories.
            if (type == ProfileRankList.DisplayType.All)
            {
                FormatChangeUI formatChangeUI = FormatChangeUI.Create(FormatChangeUI.FormatCategory.Rotation, FormatChangeUI.FormatCategory.Crossover, new System.Action<FormatChangeUI.FormatCategory>(this.OnClickChangeFormat));
                dialog.AttachObjToTitleLabel(formatChangeUI.gameObject, FORMAT_CHANGE_UI_POSITION);
            }
            // Default and All start on Rotation and Crossover starts on Crossover. Example: All
            // opens with only _rotationRank visible.
            this.UpdateFormat((type == ProfileRankList.DisplayType.Crossover) ? FormatChangeUI.FormatCategory.Crossover : FormatChangeUI.FormatCategory.Rotation);
        }

        private void OnClickChangeFormat(FormatChangeUI.FormatCategory category)
        {
            this.UpdateFormat(category);
        }

        private void UpdateFormat(FormatChangeUI.FormatCategory category)
        {
            // All three are hidden first, so at most one stays visible; a category with no case
            // below leaves all three hidden.
            this._rotationRank.gameObject.SetActive(false);
            this._unlimitedRank.gameObject.SetActive(false);
            this._crossoverRank.gameObject.SetActive(false);
            switch (category)
            {
                case FormatChangeUI.FormatCategory.Rotation:
                    this._rotationRank.gameObject.SetActive(true);
                    break;
                case FormatChangeUI.FormatCategory.Unlimited:
                    this._unlimitedRank.gameObject.SetActive(true);
                    break;
                case FormatChangeUI.FormatCategory.Crossover:
                    this._crossoverRank.gameObject.SetActive(true);
                    break;
            }
        }

        private static string GetTitleText(ProfileRankList.DisplayType type)
        {
            // Crossover gets its own title text; Default and All share the other one.
            if (type == ProfileRankList.DisplayType.Crossover)
            {
                return Data.SystemText.Get("Profile_0044");
            }
            return Data.SystemText.Get("Profile_0012");
        }
    }

}
