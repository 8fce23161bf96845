using UnityEngine;
using Cute;
using Wizard;
using Wizard.Dialog.Setting;
using Wizard.UI.ReportToManagement;

/// <summary>
/// The prefabs and helpers of the start part's screens and dialogs that UIManager holds.
/// </summary>
public partial class UIManager
{
	public SwitchLanguage SwitchLanguagePrefab = null;
	public BuyCrystal BuyCrystalPrefab = null;
	public GameObject LegendCrystalBuyDialogPrefab = null;
	public GameObject IdInputPrefab = null;
	public GameObject SupportDialogPrefab = null;
	public GameObject ReplayDialogPrefab = null;
	public GameObject HomeDialogPrefab = null;
	public GameObject _lotteryApplyPrefab = null;
	public DrumrollDialog DrumrollDialogPrefab = null;
	public AccountBase AccountBasePrefab = null;
	public DialogReportToManagement DialogReportToManagement = null;
	public SettingFirstBattle SettingFirstBattle = null;
	public SettingBase SettingPrefab = null;
	public OptionSettingWindow OptionSettingPrefab = null;
	[SerializeField]
	private RankWinnerReward _rankWinnerRewardPrefab = null;
	[SerializeField]
	private VideoHostingHUD _videoHostingHUD = null;

	private AccountTransferHelper _accountTransferHelper;

	//! SNS連携の更新タスク (kept while the account transfer runs).
	public UpdateSocialAccountTask _updateSocialAccountTask;

	public AccountTransferHelper AccountTransferHelper
	{
		get
		{
			if (_accountTransferHelper == null)
			{
				_accountTransferHelper = new AccountTransferHelper();
			}
			return _accountTransferHelper;
		}
	}

	//! 画面の向き: fixed landscape when the player asks for it, else it follows the device.
	public void SetDeviceOrientation()
	{
		bool isFixed = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION);
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = !isFixed;
		Screen.orientation = isFixed ? ScreenOrientation.LandscapeLeft : ScreenOrientation.AutoRotation;
	}

	public VideoHostingHUD GetVideoHostingHUD()
	{
		return _videoHostingHUD;
	}

	//! ランキング上位報酬の演出 (made inactive on the front layer).
	public RankWinnerReward createRankWinnerReward()
	{
		RankWinnerReward reward = Instantiate(_rankWinnerRewardPrefab);
		reward.transform.parent = _frontLayerObject.transform;
		reward.transform.localPosition = Vector3.zero;
		reward.transform.localScale = Vector3.one;
		reward.gameObject.SetActive(false);
		return reward;
	}
}
