using System;
using UnityEngine;
using Wizard;

/// <summary>
/// The footer menu, the first-time tips, the web view and the reward dialogs that UIManager holds
/// for the home screens.
/// </summary>
public partial class UIManager
{
	//! フッターメニュー.
	public Footer _Footer = null;
	[SerializeField]
	private FirstTips _firstTipsPrefab = null;
	[SerializeField]
	private RewardBase _rewardDialogPrefab = null;
	[SerializeField]
	private Footer _footerPrefab = null;

	private WebViewHelper _webViewHelper;
	private FirstTips _activeFirstTips;

	public WebViewHelper WebViewHelper
	{
		get
		{
			if (_webViewHelper == null)
			{
				_webViewHelper = new WebViewHelper();
			}
			return _webViewHelper;
		}
	}

	partial void ApplyFooterMenu(bool isVisible)
	{
		if (_Footer != null)
		{
			_Footer.ShowFooterMenu(isVisible);
		}
	}

	//! A footer that a battle disposed of is made again, from its prefab, as the home or the screen the battle goes back to opens.
	private void PrepareFooterMenu(UIBase next)
	{
		if (_Footer != null || (next.ViewScene != ViewScene.MyPage && (_beforeScene != ViewScene.Battle || next.ViewScene == ViewScene.Battle)))
		{
			return;
		}
		_Footer = Instantiate(_footerPrefab, transform);
		_Footer.name = "_Footer";
		// Made again, it marks the screen's tab, as the screen marked it when it was first made.
		_Footer.UpdateCurrentIndex(next.ViewScene);
	}

	public void DisposeFooterMenu()
	{
		if (_Footer != null)
		{
			Destroy(_Footer.gameObject);
			_Footer = null;
		}
	}

	//! フッターの選択表示をその画面に合わせる.
	public void UpdateFooterMenuTexture(ViewScene scene)
	{
		if (_Footer != null)
		{
			_Footer.UpdateCurrentIndex(scene);
		}
	}

	public RewardBase GetRewardDialogPrefab()
	{
		return _rewardDialogPrefab;
	}

	public bool IsActiveFirstTips()
	{
		return _activeFirstTips != null && _activeFirstTips.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Shows the first-time tips of the type when they have not been seen yet and returns them;
	/// otherwise runs onFinish at once and returns null.
	/// </summary>
	public FirstTips CheckFirstTips(FirstTips.TipsType type, Action onFinish = null, int startPage = 0)
	{
		if (!FirstTips.IsFirstTipsOpen(type))
		{
			onFinish.Call();
			return null;
		}
		return StartFirstTips(type, onFinish, startPage, 0);
	}

	//! チップスを表示する (seen or not).
	public FirstTips StartFirstTips(FirstTips.TipsType type, Action onFinish = null, int startPage = 0, int textParam = 0)
	{
		FirstTips tips = Instantiate(_firstTipsPrefab);
		tips.gameObject.SetActive(true);
		tips.transform.parent = _systemLayerObject.transform;
		tips.transform.localPosition = Vector3.zero;
		tips.transform.localScale = Vector3.one;
		tips.Setup(type, () =>
		{
			FirstTips.SaveFinishFirstTips(type);
			_activeFirstTips = null;
			onFinish.Call();
		}, startPage, textParam);
		_activeFirstTips = tips;
		return tips;
	}
}
