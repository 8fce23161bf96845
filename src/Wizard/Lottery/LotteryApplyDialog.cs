using Cute;
using static Cute.Toolbox;
using UnityEngine;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; the static using inside the namespace gives the manager)

namespace Wizard.Lottery
{
	using static Cute.Toolbox;
    /// <summary>
    /// Entry dialog that shows a campaign banner and message. It closes itself after
    /// DIALOG_AUTO_CLOSE_TIME unless Create is called with autoClose false.
    /// </summary>
    public class LotteryApplyDialog : MonoBehaviour
    {
        #region inspector
        [SerializeField]
        private UITexture _banner = null;

        [SerializeField]
        private UILabel _label = null;
        #endregion

        private LotteryApplyData _data = default;

        private const float DIALOG_AUTO_CLOSE_TIME = 5.0f;

        /// <summary>
        /// Start runs after Create has assigned _data, so the banner and message always come from
        /// the data passed to Create.
        /// </summary>
        private void Start()
        {
            _banner.mainTexture = ResourcesManager.LoadObject<Texture>(GetLotteryTexturePath(_data, true));
            _label.text = _data.DialogMessage;
        }

        /// <summary>
        /// Builds the banner path in the Lottery asset folder from data.BannerFileName. isFetch
        /// chooses the path form, and Start passes true to read the texture; loaders of the asset
        /// bundle take the default (false).
        /// </summary>
        public static string GetLotteryTexturePath(LotteryApplyData data, bool isFetch = false)
        {
            return ResourcesManager.GetAssetTypePath(data.BannerFileName, global::Cute.ResourcesManager.AssetLoadPathType.Lottery, isFetch);
        }

        public static DialogBase Create(LotteryApplyData data, bool autoClose=true)
        {
            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
            dialogBase.SetSize(DialogBase.Size.M);
            dialogBase.SetTitleLabel(data.DialogTitle);
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            if (autoClose)
            {
                dialogBase.AutoClose(DIALOG_AUTO_CLOSE_TIME);
            }
            var dialogObj = Object.Instantiate(UIManager.GetInstance()._lotteryApplyPrefab);
            // _data must be assigned before Unity calls Start on the new object, which reads it.
            dialogObj.GetComponent<LotteryApplyDialog>()._data = data;
            dialogBase.SetObj(dialogObj);
            return dialogBase;
       }
    }
}
