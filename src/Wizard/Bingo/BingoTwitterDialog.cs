/*
 * Shows a small dialog with a banner and a tweet button. Create shows a center loading indicator,
 * builds the DialogBase, instantiates the layout from Resources, and stores the banner name and
 * dialog on the component. Unity's Start then loads the banner asset asynchronously, and Init
 * assigns the texture, wires the button, registers unloading on close and hides the loading
 * indicator. Pressing tweet plays a sound, runs BingoReceiveTweetDataTask and closes the dialog
 * when its callback returns.
 */
using System.Collections;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; the static using inside the namespace gives the manager)

namespace Wizard.Bingo
{
	using static Cute.Toolbox;
    public class BingoTwitterDialog : MonoBehaviour
    {
        #region SerializeField
        [SerializeField] private UITexture _textureBanner = null;
        [SerializeField] private UIButton _buttonTweet = null;
        #endregion

        #region field
        /// <summary>
        /// Filled by Create before Start runs; Init adds the unload handler to it and the tweet
        /// callback closes it.
        /// </summary>
        private DialogBase _dialog = default;
        private string _bannerName = string.Empty;
        /// <summary>
        /// Holds the exact path that was loaded, so UnloadResource removes the same asset.
        /// </summary>
        private string _loadedBannaerResourcePath = string.Empty;
        #endregion

        public static void Create(string bannerName)
        {
            // The loading indicator stays up until Init closes it once the banner has loaded.
            UIManager.GetInstance().createInSceneCenterLoading();
            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
            dialogBase.SetSize(DialogBase.Size.S);
            dialogBase.SetTitleLabel(Data.SystemText.Get("Mission_0063"));
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            var dialogObject = Instantiate(Resources.Load("UI/layoutParts/Dialog/BingoTwitterDialog")) as GameObject;
            var twitterDialog = dialogObject.GetComponent<BingoTwitterDialog>();
            dialogBase.SetObj(dialogObject);

            twitterDialog._bannerName = bannerName;
            twitterDialog._dialog = dialogBase;
        }

        private void Start()
        {
            StartCoroutine(LoadBannerResource(() =>
            {
                Init();
            }));
        }

        private IEnumerator LoadBannerResource(System.Action onFinish)
        {
            // The load uses the path form with isFetch false, while Init reads the loaded texture
            // through the isFetch true form of the same name.
            string path = GetBannerTexturePath(false);
            yield return ResourcesManager.LoadAssetAsync(path);
            // Recorded only after the load has finished, just before Init runs.
            _loadedBannaerResourcePath = path;
            
            onFinish.Call();
        }

        private void Init()
        {
            _textureBanner.mainTexture = ResourcesManager.LoadObject<Texture>(GetBannerTexturePath(true));
            _buttonTweet.onClick.Clear();
            _buttonTweet.onClick.Add(new EventDelegate(() => { OnClickTweetButton(); }));

            // Uses += so other close handlers already on the dialog stay in place.
            _dialog.OnClose += () =>
            {
                UnloadResource();
            };
            
            UIManager.GetInstance().closeInSceneCenterLoading();
        }

        private void UnloadResource()
        {
            ResourcesManager.RemoveAsset(_loadedBannaerResourcePath);
            // Clearing the path marks that nothing is held anymore.
            _loadedBannaerResourcePath = string.Empty;
        }

        private string GetBannerTexturePath(bool isFetch)
        {
            return ResourcesManager.GetAssetTypePath(_bannerName, global::Cute.ResourcesManager.AssetLoadPathType.Bingo, isFetch);
        }

        private void OnClickTweetButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            BingoReceiveTweetDataTask task = new BingoReceiveTweetDataTask();
            // The callback closes the dialog whatever return code the request gives.
            StartCoroutine(NetworkManager.Connect(task, (code) =>
            {
                var tweetData = task.BingoTweetData;
                _dialog.Close();
            }));
        }
    }
}
