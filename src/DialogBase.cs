using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The common dialog: a title, a text or an inserted object, up to three buttons and a close
/// button laid out by ButtonLayout, over a dark back view. UIManager makes it (CreateDialogClose)
/// and keeps the open ones in order. A button runs its SE, its delegate or return message, and
/// closes the dialog unless told not to.
/// </summary>
public partial class DialogBase : MonoBehaviour
{
	public enum Size { S, M, L, XL, Normal, Large }

	public enum ButtonLayout
	{
		NONE, OkBtn, CloseBtn, BlueButton, BlueButton_BlueButton, BlueButton_BlueButton_BlueButton, BlueBtn_CancelBtn,
		BlueBtn_GrayBtn, BlueBtn_RedBtn, RedBtn, RedBtn_CancelBtn, GrayBtn, GrayBtn_GrayBtn, GrayBtn_CancelBtn_BlueBtn,
		GrayBtn_GrayBtn_BlueBtn, DecisionBtn, BackToTitleBtn, BattleEvolveConfirm,
	}

	public enum ButtonType { OK, Blue, Gray, Red, Close, BackToTitle }

	//! 開閉の状態.
	public enum DialogScene { OPEN, WAIT, CLOSE }

	public enum KeyboardDialogSelect { Button1, Button2, Button3, Button, CloseButton }

	private static readonly Dictionary<Size, Vector2> SIZE_TABLE = new Dictionary<Size, Vector2>
	{
		{ Size.S, new Vector2(600f, 340f) },
		{ Size.M, new Vector2(800f, 460f) },
		{ Size.Normal, new Vector2(800f, 460f) },
		{ Size.L, new Vector2(1000f, 560f) },
		{ Size.Large, new Vector2(1000f, 560f) },
		{ Size.XL, new Vector2(1200f, 640f) },
	};

	[SerializeField]
	private UIPanel _panel = null;
	[SerializeField]
	private UISprite _frame = null;
	[SerializeField]
	private UILabel _titleLabel = null;
	[SerializeField]
	private UILabel _textLabel = null;
	[SerializeField]
	private GameObject _insideRoot = null;
	[SerializeField]
	private UIScrollView _scrollView = null;
	[SerializeField]
	private GameObject _backView = null;
	[SerializeField]
	private UIButton _closeButton = null;
	[SerializeField]
	private GameObject _contactButton = null;

	public UIButton button1 = null;
	public UIButton button2 = null;
	public UIButton button3 = null;
	[SerializeField]
	private UILabel _button1Label = null;
	[SerializeField]
	private UILabel _button2Label = null;
	[SerializeField]
	private UILabel _button3Label = null;

	//! 入力欄 (code input dialogs).
	public NguiObjs InputAreaObjs = null;
	//! 閉じる確認の挿入物.
	public GameObject EscapeDialogPrefab = null;

	public Action onPushButton1;
	public Action onPushButton2;
	public Action onPushButton3;
	public Action onCloseWithoutSelect;
	//! 閉じ始め.
	public Action OnCloseStart;
	//! 閉じた後 (whichever way).
	public Action OnClose;

	public bool isNotCloseWindowButton1 = false;
	public bool isNotCloseWindowButton2 = false;
	public bool isNotCloseWindowButton3 = false;

	public bool IsEnableOpenSe = true;
	public bool Button2Grey = false;

	//! この上に開いたカード詳細.
	public MonoBehaviour cardDetailDialog = null;

	private ButtonLayout _layout = ButtonLayout.NONE;
	private Size _size = Size.M;
	private DialogScene _scene = DialogScene.OPEN;
	private EventDelegate[] _buttonDelegates = new EventDelegate[4];
	private GameObject _returnTarget;
	private string[] _returnMessages = new string[4];
	private bool _isFadeButtonEnabled = true;
	private bool _isNoClose;
	//! 閉じるボタンの表示をコードが決めたか (CloseOnOff).
	private bool _isCloseSet;
	private bool _isClosing;
	private bool _isSelected;
	private GameObject _insideObject;
	private Coroutine _autoClose;
	public GameObject backView { get { return _backView; } }
	//! 閉じるボタンで閉じたか.
	public bool IsCloseByCloseButton { get; private set; }
	public GameObject Btn1GameObject { get { return button1.gameObject; } }
	public GameObject InsideObject { get { return _insideObject; } }
	public UIScrollView ScrollView { get { return _scrollView; } }
	public float PanelAlpha { get { return _panel.alpha; } }

	public bool IsButton1Enabled
	{
		get { return button1.isEnabled; }
		set { button1.isEnabled = value; }
	}

	public bool IsButton2Enabled
	{
		get { return button2.isEnabled; }
		set { button2.isEnabled = value; }
	}

	public bool IsCloseButtonEnabled
	{
		get { return _closeButton.isEnabled; }
		set { _closeButton.isEnabled = value; }
	}

	//! 背景タップで閉じるか.
	public bool IsEmptyColliderEnabled
	{
		get { return _isFadeButtonEnabled; }
		set { _isFadeButtonEnabled = value; }
	}

	void Awake()
	{
		EventDelegate.Add(button1.onClick, () => OnPushButton(1));
		EventDelegate.Add(button2.onClick, () => OnPushButton(2));
		EventDelegate.Add(button3.onClick, () => OnPushButton(3));
		EventDelegate.Add(_closeButton.onClick, OnPushCloseButton);
		UIEventListener.Get(_backView).onClick = g => OnPushBackView();
		SetButtonLayout(ButtonLayout.NONE);
		_contactButton.SetActive(false);
		_scrollView.gameObject.SetActive(false);
	}

	void Start()
	{
		if (IsEnableOpenSe)
		{
			PlaySe(DialogSound.Open);
		}
		_scene = DialogScene.WAIT;
		// A dialog that each of its shown buttons keeps open (they open other views: the colosseum's detail, the
		// two-pick challenge history) is left by its close button or a tap beside it; the callers set the flags
		// after the layout. A close button that the code hides itself (CloseOnOff, SetDialogNoClose) stays hidden.
		bool shown = button1.gameObject.activeSelf || button2.gameObject.activeSelf || button3.gameObject.activeSelf;
		if (shown && !_isNoClose && !_isCloseSet && (!button1.gameObject.activeSelf || isNotCloseWindowButton1)
			&& (!button2.gameObject.activeSelf || isNotCloseWindowButton2) && (!button3.gameObject.activeSelf || isNotCloseWindowButton3))
		{
			_closeButton.gameObject.SetActive(true);
		}
	}

	//! ダイアログの音の種類 (the sound part plays the SE set for each).
	private enum DialogSound { Button1, Button2, Button3, Open, Close }

	partial void PlaySe(DialogSound sound);

	public DialogScene GetNowScene()
	{
		return _scene;
	}

	public bool IsOpen()
	{
		return this != null && !_isClosing;
	}

	public void SetTitleLabel(string title)
	{
		_titleLabel.text = title;
	}

	// Shows or hides the title's text only: what is attached to the title label (AttachObjToTitleLabel) stays shown.
	public void SetTitleLabelActive(bool isActive)
	{
		_titleLabel.enabled = isActive;
	}

	public string GetText()
	{
		return _textLabel.text;
	}

	//! 本文; isCenter lays a short text in the middle (isLeftAlignment puts it on the left), isHideText keeps it out of sight.
	public void SetText(string text, bool isCenter = true, bool isHideText = false, bool isLeftAlignment = false)
	{
		_textLabel.text = text;
		_textLabel.alignment = isCenter && !isLeftAlignment ? NGUIText.Alignment.Center : NGUIText.Alignment.Left;
		_textLabel.gameObject.SetActive(!isHideText);
	}

	public void SetSize(Size size)
	{
		_size = size;
		Vector2 frame = SIZE_TABLE[size];
		_frame.width = (int)frame.x;
		_frame.height = (int)frame.y;
	}

	/// <summary>
	/// Shows the buttons the layout names and labels them with the default texts; a text the code
	/// set before the dialog's first layout (under NONE the labels are empty) stays.
	/// </summary>
	public void SetButtonLayout(ButtonLayout layout)
	{
		bool keepText = _layout == ButtonLayout.NONE;
		_layout = layout;
		int count;
		bool close;
		switch (layout)
		{
			case ButtonLayout.NONE:
				count = 0; close = false; break;
			case ButtonLayout.CloseBtn:
				count = 0; close = true; break;
			case ButtonLayout.OkBtn:
			case ButtonLayout.BlueButton:
			case ButtonLayout.GrayBtn:
			case ButtonLayout.BackToTitleBtn:
				count = 1; close = false; break;
			case ButtonLayout.DecisionBtn:
			case ButtonLayout.RedBtn:
				// An input's decide button waits for a valid input (SetButtonDisable); the close button leaves without one.
				// A red button does what can't be undone (a battle's retire, a replay's or a watch's quit); the close button declines it.
				count = 1; close = true; break;
			case ButtonLayout.BlueButton_BlueButton_BlueButton:
			case ButtonLayout.GrayBtn_CancelBtn_BlueBtn:
			case ButtonLayout.GrayBtn_GrayBtn_BlueBtn:
				count = 3; close = false; break;
			default:
				count = 2; close = false; break;
		}
		button1.gameObject.SetActive(count >= 1);
		button2.gameObject.SetActive(count >= 2);
		button3.gameObject.SetActive(count >= 3);
		_closeButton.gameObject.SetActive(close || count == 0);
		_button1Label.text = keepText && _button1Label.text != "" ? _button1Label.text : DefaultButtonText(layout, 1);
		_button2Label.text = keepText && _button2Label.text != "" ? _button2Label.text : DefaultButtonText(layout, 2);
		_button3Label.text = keepText && _button3Label.text != "" ? _button3Label.text : DefaultButtonText(layout, 3);
		if (Button2Grey)
		{
			UIManager.SetObjectToGrey(button2.gameObject, true);
		}
	}

	//! The text of the layout's index-th button by its kind (the evolve confirmation's are a decision and a cancel).
	private static string DefaultButtonText(ButtonLayout layout, int index)
	{
		string[] kinds = (layout == ButtonLayout.BattleEvolveConfirm ? "DecisionBtn_CancelBtn" : layout.ToString()).Split('_');
		string kind = index <= kinds.Length ? kinds[index - 1] : "";
		if (kind == "CancelBtn")
		{
			return "Cancel";
		}
		if (kind == "OkBtn" || kind == "DecisionBtn" || kind.StartsWith("Blue"))
		{
			return "OK";
		}
		if (kind == "BackToTitleBtn")
		{
			return "Title";
		}
		return "";
	}

	public void SetButtonText(string text1, string text2 = null, string text3 = null)
	{
		if (text1 != null)
		{
			_button1Label.text = text1;
		}
		if (text2 != null)
		{
			_button2Label.text = text2;
		}
		if (text3 != null)
		{
			_button3Label.text = text3;
		}
	}

	//! ボタンの押下を止める (true: disabled).
	public void SetButtonDisable(bool disable1, bool disable2 = false, bool disable3 = false, bool disableClose = false)
	{
		button1.isEnabled = !disable1;
		button2.isEnabled = !disable2;
		button3.isEnabled = !disable3;
		_closeButton.isEnabled = !disableClose;
	}

	//! ボタンを足す (one more of the given kind): text replaces its label, onPush2 runs when it is pushed.
	public void AddButton(ButtonType type, bool isClose = true, string text = null, Action onPush2 = null)
	{
		Action onPush = onPush2;
		UIButton button = !button1.gameObject.activeSelf ? button1 : (!button2.gameObject.activeSelf ? button2 : button3);
		int index = button == button1 ? 1 : (button == button2 ? 2 : 3);
		button.gameObject.SetActive(true);
		_closeButton.gameObject.SetActive(type == ButtonType.Close);
		UILabel label = index == 1 ? _button1Label : (index == 2 ? _button2Label : _button3Label);
		label.text = type == ButtonType.OK ? "OK" : (type == ButtonType.BackToTitle ? "Title" : (type == ButtonType.Close ? "Close" : label.text));
		if (text != null)
		{
			label.text = text;
		}
		if (index == 1)
		{
			isNotCloseWindowButton1 = !isClose;
			onPushButton1 += onPush;
		}
		else if (index == 2)
		{
			isNotCloseWindowButton2 = !isClose;
			onPushButton2 += onPush;
		}
		else
		{
			isNotCloseWindowButton3 = !isClose;
			onPushButton3 += onPush;
		}
	}

	public void SetButtonDelegate(EventDelegate button1Delegate, EventDelegate button2Delegate = null, EventDelegate button3Delegate = null, EventDelegate closeDelegate = null)
	{
		_buttonDelegates[0] = button1Delegate;
		_buttonDelegates[1] = button2Delegate;
		_buttonDelegates[2] = button3Delegate;
		_buttonDelegates[3] = closeDelegate;
	}

	/// <summary>
	/// The same with plain callbacks; a null one leaves its button without a delegate.
	/// </summary>
	public void SetButtonDelegate(Action button1Delegate, Action button2Delegate = null, Action button3Delegate = null, Action closeDelegate = null)
	{
		SetButtonDelegate(ToEventDelegate(button1Delegate), ToEventDelegate(button2Delegate), ToEventDelegate(button3Delegate), ToEventDelegate(closeDelegate));
	}

	private static EventDelegate ToEventDelegate(Action action)
	{
		return action == null ? null : new EventDelegate(() => action());
	}

	/// <summary>
	/// Names the messages sent to target when button 1, 2, 3 or close is pushed.
	/// </summary>
	public void SetReturnMsg(GameObject target = null, string message1 = "", string message2 = "", string message3 = "", string closeMessage = "")
	{
		_returnTarget = target;
		_returnMessages[0] = message1;
		_returnMessages[1] = message2;
		_returnMessages[2] = message3;
		_returnMessages[3] = closeMessage;
	}

	private void SendReturn(int index)
	{
		EventDelegate del = _buttonDelegates[index];
		if (del != null)
		{
			del.Execute();
		}
		string message = _returnMessages[index];
		if (_returnTarget != null && !string.IsNullOrEmpty(message))
		{
			_returnTarget.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnPushButton(int index)
	{
		if (_isClosing)
		{
			return;
		}
		PlaySe(index == 1 ? DialogSound.Button1 : (index == 2 ? DialogSound.Button2 : DialogSound.Button3));
		bool keepOpen = index == 1 ? isNotCloseWindowButton1 : (index == 2 ? isNotCloseWindowButton2 : isNotCloseWindowButton3);
		_isSelected = true;
		Action action = index == 1 ? onPushButton1 : (index == 2 ? onPushButton2 : onPushButton3);
		if (index == 1 && _layout == ButtonLayout.BackToTitleBtn)
		{
			// The back-to-title layout's button goes back to the title (its own action first).
			action += () => Wizard.SoftwareReset.exec();
		}
		if (!keepOpen)
		{
			// The return message goes before the button's own action (a battle's retire confirmation is told while
			// the battle stands; a replay's or watch's quit then leaves it) and before OnClose, which the close animation's end calls.
			Close(() => { SendReturn(index - 1); action.Call(); });
		}
		else
		{
			SendReturn(index - 1);
			action.Call();
		}
	}

	private void OnPushCloseButton()
	{
		if (_isClosing || _isNoClose)
		{
			return;
		}
		PlaySe(DialogSound.Close);
		IsCloseByCloseButton = true;
		CloseWithoutSelect();
	}

	private void OnPushBackView()
	{
		if (_isFadeButtonEnabled && _closeButton.gameObject.activeSelf)
		{
			OnPushCloseButton();
		}
	}

	//! 背景タップで閉じるか.
	public void SetFadeButtonEnabled(bool isEnabled)
	{
		_isFadeButtonEnabled = isEnabled;
	}

	//! 閉じられなくする.
	public void SetDialogNoClose()
	{
		_isNoClose = true;
		_isFadeButtonEnabled = false;
		_closeButton.gameObject.SetActive(false);
	}

	//! 選ばずに閉じる.
	public void CloseWithoutSelect()
	{
		if (_isClosing)
		{
			return;
		}
		Close();
		onCloseWithoutSelect.Call();
		SendReturn(3);
	}

	public void Close()
	{
		Close(null);
	}

	//! A button's own action runs as the dialog starts closing, before OnCloseStart (a picker's choice is made before its opener refreshes) and OnClose (which the close animation's end calls).
	private void Close(Action onCloseStarted)
	{
		if (_isClosing)
		{
			return;
		}
		_isClosing = true;
		_scene = DialogScene.CLOSE;
		onCloseStarted.Call();
		OnCloseStart.Call();
		OnClose.Call();
		Destroy(gameObject);
	}

	//! すぐ閉じる (same as Close; there is no close animation here).
	public void CloseSoon()
	{
		Close();
	}

	//! 一定時間後に選ばずに閉じる.
	public void AutoClose(float seconds)
	{
		if (_autoClose != null)
		{
			StopCoroutine(_autoClose);
		}
		_autoClose = StartCoroutine(AutoCloseCoroutine(seconds));
	}

	private IEnumerator AutoCloseCoroutine(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		CloseWithoutSelect();
	}

	//! 閉じたものを開き直す.
	public void ReOpen(bool isPlaySe = false)
	{
		_isClosing = false;
		_scene = DialogScene.WAIT;
		gameObject.SetActive(true);
		// Shown again where SetDisp(false) hid it while another dialog (a picker) was open.
		SetDisp(true);
		if (isPlaySe)
		{
			PlaySe(DialogSound.Open);
		}
	}

	public void SetDisp(bool isDisp)
	{
		_panel.alpha = isDisp ? 1f : 0f;
		_backView.SetActive(isDisp);
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Puts obj inside the dialog (in place of an unset text), at position when given: the dialog is its
	/// direct parent, as its contents expect (TransitionDialog, NotificationMenu, DeckDecisionUI).
	/// </summary>
	public void SetObj(GameObject obj, Vector3? position = null)
	{
		_insideObject = obj;
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = position ?? Vector3.zero;
		UIManager manager = UIManager.GetInstance();
		if (manager != null)
		{
			manager.SetLayerRecursive(obj.transform, gameObject.layer);
		}
		if (string.IsNullOrEmpty(_textLabel.text))
		{
			// A text set by SetText stays beside the object.
			_textLabel.gameObject.SetActive(false);
		}
	}

	public void AttachObjToTitleLabel(GameObject obj, Vector3 position)
	{
		obj.transform.parent = _titleLabel.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = position;
	}

	public void SetScrollViewActive(bool isActive)
	{
		_scrollView.gameObject.SetActive(isActive);
	}

	public void AttachToScrollView(Transform content)
	{
		SetScrollViewActive(true);
		content.parent = _scrollView.transform;
		content.localScale = Vector3.one;
	}

	//! 既存のスクロールビューを入れ、位置を合わせる.
	public void AttachScrollView(UIScrollView scrollView, float startValue)
	{
		scrollView.transform.parent = _insideRoot.transform;
		scrollView.transform.localScale = Vector3.one;
		scrollView.SetDragAmount(0f, startValue, false);
	}

	//! 縦スクロールバーを付ける.
	public void AddVScrollBar(UIScrollView scrollView)
	{
		if (scrollView.verticalScrollBar == null)
		{
			GameObject bar = NGUITools.AddChild(_insideRoot);
			bar.name = "VScrollBar";
			scrollView.verticalScrollBar = bar.AddComponent<UIScrollBar>();
		}
	}

	public int GetPanelDepth()
	{
		return _panel.depth;
	}

	//! パネル深度 (with isEnableNGUI the inside object's NGUI panels follow by the same step).
	public void SetPanelDepth(int depth, bool isEnableNGUI = true)
	{
		int diff = depth - _panel.depth;
		_panel.depth = depth;
		if (!isEnableNGUI)
		{
			return;
		}
		foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true))
		{
			if (panel != _panel)
			{
				panel.depth += diff;
			}
		}
	}

	public void SetPanelSortingOrder(int sortingOrder)
	{
		_panel.sortingOrder = sortingOrder;
	}

	public void SetDepthAndSortingOrder(int depth, int sortingOrder)
	{
		SetPanelDepth(depth);
		SetPanelSortingOrder(sortingOrder);
	}

	//! 指定ダイアログより上に出す.
	public void SetPanelDepthAboveDialog(DialogBase below)
	{
		if (below != null)
		{
			SetPanelDepth(below.GetPanelDepth() + 10);
		}
	}

	public void SetBackViewPosition(Vector3 position)
	{
		_backView.transform.localPosition = position;
	}

	//! 閉じるボタンの表示.
	public void CloseOnOff(bool isOn)
	{
		_isCloseSet = true;
		_closeButton.gameObject.SetActive(isOn);
	}

	//! タイトルの表示.
	public void TitleOnOff(bool isOn)
	{
		_titleLabel.gameObject.SetActive(isOn);
	}

	/// <summary>
	/// Makes the text's URLs open when tapped: a tap on the text opens the URL under it.
	/// </summary>
	public void SetOnClickUrl()
	{
		_textLabel.gameObject.AddMissingComponent<BoxCollider>();
		UIEventListener.Get(_textLabel.gameObject).onClick = g =>
		{
			string url = _textLabel.GetUrlAtPosition(UICamera.lastHit.point);
			if (!string.IsNullOrEmpty(url))
			{
				Application.OpenURL(url);
			}
		};
	}

	//! Puts the whole dialog (back view included) on the named layer, to be drawn by that layer's camera.
	public void SetLayer(string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		if (layer < 0)
		{
			return;
		}
		UIManager manager = UIManager.GetInstance();
		if (manager != null)
		{
			manager.SetLayerRecursive(transform, layer);
		}
		else
		{
			gameObject.layer = layer;
		}
		if (_backView != null)
		{
			_backView.layer = layer;
		}
	}

	public void SetBackViewLayer(int layer)
	{
		_backView.layer = layer;
	}

	public void InactiveBackView()
	{
		_backView.SetActive(false);
	}

	public void ResetBackViewAlpha()
	{
		UIWidget widget = _backView.GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = 1f;
		}
		_backView.SetActive(true);
	}

	//! お問い合わせボタン (shown with error dialogs).
	public void SetVisibleContactButton(bool isVisible, int errorCode = 0)
	{
		_contactButton.SetActive(isVisible);
	}

	public void SetVisibleContactButton(bool isVisible, string errorCode)
	{
		SetVisibleContactButton(isVisible);
	}

	//! キーボードでの選択を表す.
	public void KeyboardSelectButton(KeyboardDialogSelect select, bool isSelect)
	{
		UIButton button;
		switch (select)
		{
			case KeyboardDialogSelect.Button1:
			case KeyboardDialogSelect.Button:
				button = button1; break;
			case KeyboardDialogSelect.Button2:
				button = button2; break;
			case KeyboardDialogSelect.Button3:
				button = button3; break;
			default:
				button = _closeButton; break;
		}
		button.SetState(isSelect ? UIButtonColor.State.Hover : UIButtonColor.State.Normal, true);
	}
}
