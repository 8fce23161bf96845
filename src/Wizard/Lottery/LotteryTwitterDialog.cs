/*
 * Builds a small dialog with an OK button that loads a lottery banner texture asynchronously,
 * shows it, and adds a tweet button. The tweet button runs a tweet-data request and closes the
 * dialog when the request calls back. Create makes the DialogBase, instantiates this prefab into
 * it, and sets _bannerName and _dialog. Unity's Start runs after those fields are set, loads the
 * banner, and only then calls Init. Init registers an OnClose handler that removes the loaded
 * asset, so the banner loaded in Start is released when the dialog closes.
 */
using Cute;
using System.Collections;
using UnityEngine;

namespace Wizard.Lottery
{
	public class LotteryTwitterDialog : MonoBehaviour
	{
		private const int LOTTERY_TWITTER_DIALOG_DEPTH = 300;

		[SerializeField]
		private UITexture _textureBanner;

		[SerializeField]
		private UIButton _buttonTweet;

		private DialogBase _dialog;

		private string _bannerName = string.Empty;

		/// <summary>
		/// Holds the non-fetch path used for the async load; UnloadResource removes that asset and
		/// then clears this field.
		/// </summary>
		private string _loadedBannaerResourcePath = string.Empty;

		public static void Create(string bannerName)
		{
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetSize(DialogBase.Size.S);
			dialogBase.SetTitleLabel(Data.SystemText.Get("Mission_0063"));
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			GameObject dialogObject = Object.Instantiate(Resources.Load("UI/layoutParts/Dialog/LotteryTwitterDialog")) as GameObject;
			LotteryTwitterDialog twitterDialog = dialogObject.GetComponent<LotteryTwitterDialog>();
			dialogBase.SetObj(dialogObject);
			twitterDialog._bannerName = bannerName;
			twitterDialog._dialog = dialogBase;
		}

		private void Start()
		{
			StartCoroutine(LoadBannerResource(delegate
			{
				Init();
			}));
		}

		private IEnumerator LoadBannerResource(System.Action onFinish)
		{
			// The load uses the non-fetch path (false), while Init reads the texture through the
			// fetch path (true).
			string path = GetBannerTexturePath(false);
			yield return Cute.Toolbox.ResourcesManager.LoadAssetAsync(path, null);
			_loadedBannaerResourcePath = path;
			EventExtension.Call(onFinish);
		}

		private void Init()
		{
			_textureBanner.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(GetBannerTexturePath(true), true, false);
			_buttonTweet.onClick.Clear();
			// onClick is cleared first, so only this one delegate is left on the button.
			_buttonTweet.onClick.Add(new EventDelegate(delegate
			{
				OnClickTweetButton();
			}));
			_dialog.OnClose += delegate
			{
				UnloadResource();
			};
		}

		private void UnloadResource()
		{
			Cute.Toolbox.ResourcesManager.RemoveAsset(_loadedBannaerResourcePath);
			_loadedBannaerResourcePath = string.Empty;
		}

		private string GetBannerTexturePath(bool isFetch)
		{
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(_bannerName, ResourcesManager.AssetLoadPathType.Lottery, isFetch);
		}

		private void OnClickTweetButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			LotteryReceiveTweetDataTask task = new LotteryReceiveTweetDataTask();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, delegate
			{
				_ = task.LotteryTweetData;
				_dialog.Close();
			}, null, null, true, false, true, true));
		}
	}
}
