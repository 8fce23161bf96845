using System;
using UnityEngine;
using Wizard;

/// <summary>
/// The bar at the top of a screen: the screen title, a back button that returns to a screen,
/// the player's name window with rank and battle points, and the crystal and rupy counts with
/// the crystal purchase button. UIManager.CreateTopBar makes it.
/// </summary>
public class TopBar : MonoBehaviour
{
	[SerializeField]
	private UIPanel _panel = null;
	[SerializeField]
	private UILabel _titleLabel = null;
	[SerializeField]
	private BoxCollider _titleCollider = null;
	[SerializeField]
	private UILabel _battlePointLabel = null;
	[SerializeField]
	private GameObject _battlePointRoot = null;
	[SerializeField]
	private UISprite _masterRankIcon = null;

	public GameObject TitleObject = null;
	public UIButton BackButton = null;
	public UILabel BackButtonLabel = null;
	public GameObject NameWindowObject = null;
	public UITexture RankTexture = null;
	public UILabel CrystalLabel = null;
	public UILabel RupyLabel = null;
	public UIButton BuyCrystalButton = null;
	public UILabel NameLabel = null;
	public UITexture EmblemTexture = null;
	public GameObject NameWindowBg = null;

	private Vector3 _titleDefaultPosition;
	private Vector3 _backButtonDefaultPosition;
	private Vector3 _nameWindowDefaultPosition;

	void Awake()
	{
		_titleDefaultPosition = TitleObject.transform.localPosition;
		_backButtonDefaultPosition = BackButton.transform.localPosition;
		_nameWindowDefaultPosition = NameWindowObject.transform.localPosition;
	}

	//! タイトルと戻るボタンと名前枠を元の位置に戻す.
	public void RestorePosition()
	{
		TitleObject.transform.localPosition = _titleDefaultPosition;
		BackButton.transform.localPosition = _backButtonDefaultPosition;
		NameWindowObject.transform.localPosition = _nameWindowDefaultPosition;
	}

	//! ホーム用の表示 (the name window in place of the title).
	public void ChangeNameWindowMode()
	{
		NameWindowObject.SetActive(true);
		NameWindowObject.transform.localPosition = _nameWindowDefaultPosition;
		NameLabel.text = PlayerStaticData.UserName;
		_titleLabel.text = string.Empty;
	}

	private UIManager.ViewScene _backScene = UIManager.ViewScene.None;
	private UIManager.ChangeViewSceneParam _backParam;
	private bool _isBackKeyEnabled = true;

	/// <summary>
	/// Sets the title, the back destination (and its change parameters) and whether the crystal
	/// counts show.
	/// </summary>
	public void Initialize(string title, UIManager.ViewScene backScene, bool isShowCrystal, UIManager.ChangeViewSceneParam param, bool isBackKeyEnabled)
	{
		SetTitleLabel(title);
		_isBackKeyEnabled = isBackKeyEnabled;
		SetBackButtonEvent(null, backScene, null, param);
		CrystalLabel.gameObject.SetActive(isShowCrystal);
		RupyLabel.gameObject.SetActive(isShowCrystal);
		BuyCrystalButton.gameObject.SetActive(isShowCrystal);
		BuyCrystalButton.onClick.Clear();
		EventDelegate.Add(BuyCrystalButton.onClick, OnClickBuyCrystal);
		UpdateCurrency();
	}

	public void SetTitleLabel(string title)
	{
		_titleLabel.text = title;
	}

	public void SetTitleLabelWidth(int width)
	{
		_titleLabel.width = width;
		_titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
	}

	public void SetTitleSpriteColliderEnabled(bool isEnabled)
	{
		_titleCollider.enabled = isEnabled;
	}

	/// <summary>
	/// The back button moves to scene (with param, else with the one it was given before) unless a
	/// delegate is given, in which case it runs that; owner, when set, must be alive for the move.
	/// </summary>
	public void SetBackButtonEvent(GameObject owner, UIManager.ViewScene scene, EventDelegate onBack = null, UIManager.ChangeViewSceneParam param = null)
	{
		_backScene = scene;
		_backParam = param ?? _backParam;
		BackButton.onClick.Clear();
		if (onBack != null)
		{
			BackButton.onClick.Add(onBack);
		}
		else
		{
			EventDelegate.Add(BackButton.onClick, OnClickBack);
		}
	}

	private void OnClickBack()
	{
		if (_backScene == UIManager.ViewScene.None)
		{
			return;
		}
		GameMgr gameMgr = GameMgr.GetIns();
		if (gameMgr != null)
		{
			gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
		}
		// A room's top bar leaves the room through its own change dialog (the owner closes the room, a guest or a watcher leaves it).
		Wizard.RoomMatch.RoomRoot room = GetComponentInParent<Wizard.RoomMatch.RoomRoot>();
		if (room != null)
		{
			room.CreateChangeSceneDialog(_backScene, _backParam);
			return;
		}
		// The open screen may keep the user first (UIBase.IsGetOutOfScene); it is handed the leave to run later.
		UIManager manager = UIManager.GetInstance();
		Action leave = () => manager.ChangeViewScene(_backScene, _backParam);
		UIBase view = manager.GetUiBaseOfCurrentScene();
		if (view != null && !view.IsGetOutOfScene(leave))
		{
			return;
		}
		leave();
	}

	private void OnClickBuyCrystal()
	{
		BuyCrystal.CreateBuyCrystal();
	}

	public void SetBackButtonEnable(bool isEnabled)
	{
		BackButton.isEnabled = isEnabled;
	}

	public void SetBackButtonActive(bool isActive)
	{
		BackButton.gameObject.SetActive(isActive);
	}

	public void SetBattlePoint(int point, bool isMasterRank)
	{
		_battlePointLabel.text = point.ToString("#,0");
		_masterRankIcon.gameObject.SetActive(isMasterRank);
	}

	public void SetActiveBattlePoint(bool isActive)
	{
		_battlePointRoot.SetActive(isActive);
	}

	public void SetSortingOrder(int sortingOrder)
	{
		_panel.sortingOrder = sortingOrder;
	}

	public void SetPanelDepth(int depth)
	{
		_panel.depth = depth;
	}

	//! 戻るボタンの文字色 (gradient top and bottom).
	public void OverwriteBackLabelColors(eColorCodeId top, eColorCodeId bottom)
	{
		BackButtonLabel.applyGradient = true;
		BackButtonLabel.gradientTop = ColorCode.Get(top);
		BackButtonLabel.gradientBottom = ColorCode.Get(bottom);
	}

	//! 所持クリスタル・ルピを表示し直す.
	public void UpdateCurrency()
	{
		CrystalLabel.text = PlayerStaticData.UserCrystalCount.ToString("#,0");
		RupyLabel.text = PlayerStaticData.UserRupyCount.ToString("#,0");
	}

	//! ルピの表示を指定の値にする (before a count-up).
	public void SetRupyNum(int rupy)
	{
		RupyLabel.text = rupy.ToString("#,0");
	}
}
