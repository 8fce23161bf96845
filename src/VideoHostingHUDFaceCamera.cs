/*
 * Lets the player move and resize an on-screen face camera frame. The stored position and size
 * live in VideoHostingManager.instance, and this component turns them into the window transform, a
 * hit box, a background sprite and a corner thumb. Clicking the window starts adjust mode, which
 * blocks game input and shows the frame with OK and Reset. Dragging the window moves it and
 * dragging the thumb resizes it, and each drag writes straight back to the manager. Thumb drags
 * are measured from a snapshot taken by CheckAdjustBaseParam, which is retaken after every move
 * and reset.
 */
using System;
using UnityEngine;
using Wizard;

/// <summary>
/// ハイライト撮影用 : フェイスカメラスイッチ
/// </summary>
public class VideoHostingHUDFaceCamera : MonoBehaviour
{
	[SerializeField] private Transform _faceCameraWindowLocator = null;
	[SerializeField] private Transform _faceCameraWindowTrans = null;
	/// <summary>
	/// Hit box matching the window. Its GameObject's active state is the only record of whether
	/// adjusting is allowed.
	/// </summary>
	[SerializeField] private BoxCollider _faceCameraWindowCollision = null;
	[SerializeField] private UISprite _faceCameraWindowSprite = null;

	private bool _initialized;

	/// <summary>
	/// フェイスカメラ設定
	/// </summary>
	private const int FACECAMERAWINDOW_MARGIN_X_LEFT = 20;
	/// <summary>
	/// Stored X lies 20 pixels right of the window anchor and stored Y lies 20 pixels below it. The
	/// bottom margin of 90 bounds both dragging and resizing.
	/// </summary>
	private const int FACECAMERAWINDOW_MARGIN_X_RIGHT = 20;
	private const int FACECAMERAWINDOW_MARGIN_Y_TOP = 20;
	private const int FACECAMERAWINDOW_MARGIN_Y_BOTTOM = 90;
	private const int FACECAMERAWINDOW_BG_MARGIN_X = 40;
	private const int FACECAMERAWINDOW_BG_MARGIN_Y = 40;
	private bool _isAdjustFaceCameraWindow = false;
	[SerializeField] private GameObject _adjustFaceCameraRoot = null;
	[SerializeField] private Transform _adjustFaceCameraThumbTrans = null;
	[SerializeField] private UIButton _adjustFaceCameraWindowOKButton = null;
	[SerializeField] private UILabel _adjustFaceCameraWindowOKLabel = null;
	[SerializeField] private UIButton _adjustFaceCameraWindowResetButton = null;
	[SerializeField] private UILabel _adjustFaceCameraWindowResetLabel = null;

	//===============================================================================================================
	/// <summary>
	/// 標準メソッド
	/// </summary>
	//===============================================================================================================
	private void Awake()
	{
		// 「OK」ボタンの設定
		this._adjustFaceCameraWindowOKButton.onClick.Clear();
		// Clearing first drops any handlers set in the inspector, so OK runs only this callback;
		// Reset is handled the same way.
		this._adjustFaceCameraWindowOKButton.onClick.Add( new EventDelegate(new EventDelegate.Callback(this.OnClickButtonFaceOK)) );
		// 「リセット」ボタンの設定
		this._adjustFaceCameraWindowResetButton.onClick.Clear();
		this._adjustFaceCameraWindowResetButton.onClick.Add( new EventDelegate(new EventDelegate.Callback(this.OnClickButtonFaceReset)) );
		// テキスト設定
		SystemText systemText = Data.SystemText;
		this._adjustFaceCameraWindowOKLabel.text = systemText.Get("Common_0003");
		this._adjustFaceCameraWindowResetLabel.text = systemText.Get("VideoHosting_0070");
		// フェイスカメラのイベント
		var faceCameraListener = this._faceCameraWindowTrans.GetComponent<UIEventListener>();
		// Both transforms need a UIEventListener component; without one, GetComponent returns null
		// and this assignment throws.
		faceCameraListener.onClick = this.OnClickButtonFace;
		faceCameraListener.onDrag = this.OnDragButtonFace;
		// サムのイベント
		var thumbListener = this._adjustFaceCameraThumbTrans.GetComponent<UIEventListener>();
		thumbListener.onDrag = this.OnDragFaceCameraThumb;
	}

	/// <summary>
	/// Reset runs before Init, so each start overwrites the stored position and size with the
	/// defaults. _initialized becomes true only after both have run.
	/// </summary>
	private void Start()
	{
		UIRoot uiroot = NGUITools.FindInParents<UIRoot>(this.gameObject);
		// For example, activeHeight 720 on a 1440-pixel-tall screen with orthographic size 1 gives
		// 0.5. This halves the sprite in UI units, since its width and height are later set from
		// screen-pixel values.
		float buf = (float)uiroot.activeHeight / (float)Screen.height;
		// カメラ情報を元に補正
		buf *= UIManager.GetInstance().getCamera().orthographicSize;
		// フェイスカメラウィンドウを大きさを調整
		this._faceCameraWindowSprite.transform.localScale = new Vector3(buf, buf, 1.0f);
		// フェイスカメラウィンドウを設定の値にリセット
		this.ResetFaceCameraWindow();
		// フェイスカメラウィンドウの初期化
		this.Init();

		// 初期化済みのマーク設準備完了
		this._initialized = true;
	}

	private void OnDestroy()
	{
	}

	//===============================================================================================================
	/// <summary>
	/// 独自メソッド
	/// </summary>
	//===============================================================================================================
	private Vector2 _touchOffsetThumScr = Vector2.zero;
	private Vector2 _touchOffsetWindowScr = Vector2.zero;

	private void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			// On the frame the button goes down, the screen offsets from the pointer to the thumb
			// and to the window are kept, whatever was pressed. The drag handlers add them back so
			// the grabbed point stays under the pointer instead of the anchor jumping to it.
			this._touchOffsetThumScr = UIManager.GetInstance().getCamera().WorldToScreenPoint(this._adjustFaceCameraThumbTrans.position) - Input.mousePosition;
			this._touchOffsetWindowScr = UIManager.GetInstance().getCamera().WorldToScreenPoint(this._faceCameraWindowTrans.position) - Input.mousePosition;
		}
	}

	/// <summary>
	/// フェイスカメラウィンドウの初期化
	/// </summary>
	public void Init()
	{
		// ウィンドウ位置を確定
		this.EndAdjustFaceCameraWindow();

		// 設定より位置、大きさを取得
		int cfgX = this.GetFaceCameraWindowX();
		// Init always ends adjust mode first. This re-enables input, hides the frame and fires the
		// end callback, even when nothing was being adjusted.
		int cfgY = this.GetFaceCameraWindowY();
		int cfgW = this.GetFaceCameraWindowW();
		// The anchor goes at screen (X - 20, Y + 20); for example, X 100 and Y 600 put it at (80,
		// 620).
		int cfgH = this.GetFaceCameraWindowH();
		// スクリーン座標にする
		Vector3 posScr = new Vector3(cfgX - VideoHostingHUDFaceCamera.FACECAMERAWINDOW_MARGIN_X_LEFT,
									 cfgY + VideoHostingHUDFaceCamera.FACECAMERAWINDOW_MARGIN_Y_TOP,
									 0);
		// ウィンドウの移動
		this._faceCameraWindowTrans.position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(posScr);
		// コリジョンのサイズ変更
		this._faceCameraWindowCollision.size = new Vector3(cfgW, cfgH, 0.0f);
		// A centre at half the size, negated on Y, makes the box span W by H to the right of and
		// below the anchor.
		this._faceCameraWindowCollision.center = new Vector3(cfgW * 0.5f, -cfgH * 0.5f, 0.0f);

		// ウィンドウ背景画像のサイズを調整
		this._faceCameraWindowSprite.width = cfgW + FACECAMERAWINDOW_BG_MARGIN_X;
		this._faceCameraWindowSprite.height = cfgH + FACECAMERAWINDOW_BG_MARGIN_Y;
		// サム位置更新
		this.UpdateFaceCameraThumbPosToWindow();
	}

	//===============================================================================================================
	/// <summary>
	/// フェイスカメラウィンドウのアドジャスト管理
	/// </summary>
	//===============================================================================================================
	/// <summary>
	/// フェイスカメラウィンドウの調整を許可
	/// </summary>
	public void SetAdjustSwitchEnable(bool isEnable)
	{
		// activeSelf ignores parents, so a hidden parent does not change what
		// GetAdjustSwitchEnable reports. SetActive runs only on an actual change.
		if(this._faceCameraWindowCollision.gameObject.activeSelf != isEnable)
		{
			this._faceCameraWindowCollision.gameObject.SetActive(isEnable);
		}
	}
	
	/// <summary>
	/// フェイスカメラウィンドウの調整が許可されているか
	/// </summary>
	public bool GetAdjustSwitchEnable()
	{
		return this._faceCameraWindowCollision.gameObject.activeSelf;
	}
	
	/// <summary>
	/// フェイスカメラウィンドウを調整中か
	/// </summary>
	public bool GetAdjustFaceCamera()
	{
		return this._isAdjustFaceCameraWindow;
	}

	/// <summary>
	/// フェイスカメラウィンドウの基準アンカーを返す
	/// </summary>
	public Transform GetWindowLocator()
	{
		return this._faceCameraWindowLocator;
	}

	private void _SetTouchEnable(bool isEnable)
	{
		var battleManager = BattleManagerBase.GetIns();
		// Battle view touch is switched only when this chain of objects exists; the global input
		// switch below always applies.
		if(battleManager != null && battleManager.BattlePlayer != null && battleManager.BattlePlayer.PlayerBattleView != null)
		{
			battleManager.BattlePlayer.PlayerBattleView.SetTouchable(isEnable);
		}
		GameMgr.GetIns().GetInputMgr().SetInputEnable(isEnable);
	}

	/// <summary>
	/// フェイスカメラウィンドウのアドジャスト開始
	/// </summary>
	public void StartAdjustFaceCameraWindow()
	{
		// Game input stays off until EndAdjustFaceCameraWindow. The thumb is placed before
		// CheckAdjustBaseParam runs because that method reads the thumb's screen position as the
		// resize origin.
		this._SetTouchEnable(false);

		// サム位置更新
		this.UpdateFaceCameraThumbPosToWindow();
		// 調整基準位置の情報更新
		this.CheckAdjustBaseParam();
		// 調整開始フラグ
		this._isAdjustFaceCameraWindow = true;
		// テロップ表示
		this._adjustFaceCameraRoot.SetActive(true);
		// ウィンドウ表示開始
		this._faceCameraWindowSprite.gameObject.SetActive(true);
		// コールバックを投げる
		if(this._cbOnStartAdjust != null)this._cbOnStartAdjust();
	}

	/// <summary>
	/// フェイスカメラウィンドウのアンカーを元にサム位置を更新する
	/// </summary>
	private void UpdateFaceCameraThumbPosToWindow()
	{
		// ウィンドウ座標
		Vector3 posScr = UIManager.GetInstance().getCamera().WorldToScreenPoint(this._faceCameraWindowTrans.position);
		// サム位置を更新(右下)
		posScr.x += this.GetFaceCameraWindowW() + FACECAMERAWINDOW_BG_MARGIN_X;
		// The thumb goes to the anchor plus (W + 40, -(H + 40)) in screen space. For example,
		// anchor (80, 620) with a 72 by 72 window gives (192, 508). The window transform must
		// already be in place when this runs.
		posScr.y -= this.GetFaceCameraWindowH() + FACECAMERAWINDOW_BG_MARGIN_Y;
		// ワールド座標に戻す
		Vector3 posWld = UIManager.GetInstance().getCamera().ScreenToWorldPoint(posScr);
		// サムを移動
		this._adjustFaceCameraThumbTrans.position = posWld;
	}

	/// <summary>
	/// フェイスカメラウィンドウのアドジャスト終了
	/// </summary>
	public void EndAdjustFaceCameraWindow()
	{
		this._SetTouchEnable(true);
		// 調整終了フラグ
		this._isAdjustFaceCameraWindow = false;
		// テロップ削除
		this._adjustFaceCameraRoot.SetActive(false);
		// ウィンドウ表示終了
		this._faceCameraWindowSprite.gameObject.SetActive(false);
		// コールバックを投げる
		if(this._cbOnEndAdjust != null)this._cbOnEndAdjust();
	}

	/// <summary>
	/// フェイスカメラウィンドウを設定値にリセット
	/// </summary>
	public void ResetFaceCameraWindow()
	{
		int defX = VideoHostingUtil.GetFaceCameraWindowXDefault();
		int defY = VideoHostingUtil.GetFaceCameraWindowYDefault();
		// 72 is also the smallest size that CheckAdjustBaseParam lets the thumb shrink the window
		// to.
		int defW = 72;
		int defH = 72;
		// 設定値をリセット
		this.SetFaceCameraWindowX(defX);
		this.SetFaceCameraWindowY(defY);
		this.SetFaceCameraWindowW(defW);
		this.SetFaceCameraWindowH(defH);

		// スクリーン座標にする
		Vector3 posScr = new Vector3(defX - VideoHostingHUDFaceCamera.FACECAMERAWINDOW_MARGIN_X_LEFT,
									 defY + VideoHostingHUDFaceCamera.FACECAMERAWINDOW_MARGIN_Y_TOP,
									 0);
		// ウィンドウの移動
		this._faceCameraWindowTrans.position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(posScr);
		// コリジョンのサイズ変更
		this._faceCameraWindowCollision.size = new Vector3(defW, defH, 0.0f);
		this._faceCameraWindowCollision.center = new Vector3(defW * 0.5f, -defH * 0.5f, 0.0f);
		// ウィンドウ背景画像のサイズを調整
		this._faceCameraWindowSprite.width = defW + FACECAMERAWINDOW_BG_MARGIN_X;
		// Adjust mode is left as it is. The snapshot is retaken last, so a reset during adjustment
		// restarts resizing from the default size and thumb position.
		this._faceCameraWindowSprite.height = defH + FACECAMERAWINDOW_BG_MARGIN_Y;
		// サム位置更新
		this.UpdateFaceCameraThumbPosToWindow();
		// 調整基準位置の情報更新
		this.CheckAdjustBaseParam();
	}

	/// <summary>
	/// 初期化完了時に true が返る
	/// Init() が Start() に対応しているため、それを使用して初期化前にアクセスされた時のガード用
	/// </summary>
	public bool GetInitialized()
	{
		return this._initialized;
	}

	private Action _cbOnStartAdjust = null;
	private Action _cbOnEndAdjust = null;
	/// <summary>
	/// コールバック設定
	/// </summary>
	public void SetCallBackOnAdjustStart(Action cb) { this._cbOnStartAdjust = cb; }
	public void SetCallBackOnAdjustEnd(Action cb) { this._cbOnEndAdjust = cb; }

	//===============================================================================================================
	/// <summary>
	/// 設定値管理
	/// </summary>
	//===============================================================================================================
	private int GetFaceCameraWindowX()
	{
		return VideoHostingManager.instance.GetFaceCameraWindowX();
	}
	private void SetFaceCameraWindowX(int val)
	{
		VideoHostingManager.instance.SetFaceCameraWindowX(val);
	}
	private int GetFaceCameraWindowY()
	{
		return VideoHostingManager.instance.GetFaceCameraWindowY();
	}
	private void SetFaceCameraWindowY(int val)
	{
		VideoHostingManager.instance.SetFaceCameraWindowY(val);
	}
	private int GetFaceCameraWindowW()
	{
		return VideoHostingManager.instance.GetFaceCameraWindowWidth();
	}
	private void SetFaceCameraWindowW(int val)
	{
		VideoHostingManager.instance.SetFaceCameraWindowWidth(val);
	}
	private int GetFaceCameraWindowH()
	{
		return VideoHostingManager.instance.GetFaceCameraWindowHeight();
	}
	private void SetFaceCameraWindowH(int val)
	{
		VideoHostingManager.instance.SetFaceCameraWindowHeight(val);
	}

	//===============================================================================================================
	/// <summary>
	/// UI
	/// </summary>
	//===============================================================================================================
	/// <summary>
	/// フェイスカメラウィンドウがクリックされた時のコールバック
	/// </summary>
	private void OnClickButtonFace(GameObject obj)
	{
		// 既に調整中であれば処理しない
		if(this.GetAdjustFaceCamera())return;

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		this.StartAdjustFaceCameraWindow();
	}

	/// <summary>
	/// 「OK」ボタンがクリックされた時のコールバック
	/// </summary>
	private void OnClickButtonFaceOK()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// 調整を終了
		this.EndAdjustFaceCameraWindow();
	}

	/// <summary>
	/// 「リセット」ボタンがクリックされた時のコールバック
	/// </summary>
	private void OnClickButtonFaceReset()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// ウィンドウ初期化
		this.ResetFaceCameraWindow();
	}

	/// <summary>
	/// Snapshot taken by CheckAdjustBaseParam: the stored rect, the thumb's screen position, and
	/// the top-left and bottom-right screen limits for the thumb.
	/// </summary>
	private Rect _adjustBaseParamWindowRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private Vector3 _adjustBaseParamThumbPosScr = Vector2.zero;
	private Vector2 _adjustBaseParamThumbPosLimitTL = Vector2.zero;
	private Vector2 _adjustBaseParamThumbPosLimitBR = Vector2.zero;
	/// <summary>
	/// サムがドラッグされた時のコールバック
	/// </summary>
	private void OnDragFaceCameraThumb(GameObject obj, Vector2 delta)
	{
		// Ignored outside adjust mode and once the left button is up.
		if(!this._isAdjustFaceCameraWindow)return;
		if(!Input.GetMouseButton(0))return;

		// マウスポジション
		Vector3 mpos = Input.mousePosition;
		// The pointer plus the press offset gives an absolute thumb position, which is compared
		// with the snapshot rather than summed from drag deltas.
		mpos.x += this._touchOffsetThumScr.x;
		mpos.y += this._touchOffsetThumScr.y;

		// 高さをマウスポジションの移動量に合わせて調整し、比率を固定する
		float difX = mpos.x - this._adjustBaseParamThumbPosScr.x;
		float difY = mpos.y - this._adjustBaseParamThumbPosScr.y;
		// The larger move wins and the other axis mirrors it, keeping the thumb on the diagonal
		// through its base position. For example, 30 right and 8 down from (192, 508) gives (222,
		// 478). Equal moves stay as they are.
		if(Mathf.Abs(difX) > Mathf.Abs(difY))
		{
			mpos.y = this._adjustBaseParamThumbPosScr.y + -difX;
		}
		else if(Mathf.Abs(difX) < Mathf.Abs(difY))
		{
			mpos.x = this._adjustBaseParamThumbPosScr.x + -difY;
		}
		
		// ワールド位置移動
		mpos.x = Mathf.Clamp(mpos.x, this._adjustBaseParamThumbPosLimitTL.x, this._adjustBaseParamThumbPosLimitBR.x);
		// Screen Y grows upward, so the bottom-right limit is the lower Y bound and the top-left
		// limit is the upper one.
		mpos.y = Mathf.Clamp(mpos.y, this._adjustBaseParamThumbPosLimitBR.y, this._adjustBaseParamThumbPosLimitTL.y);
		this._adjustFaceCameraThumbTrans.position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(mpos);
		// ウィンドウサイズを変更
		difX = mpos.x - this._adjustBaseParamThumbPosScr.x;
		difY = -(mpos.y - this._adjustBaseParamThumbPosScr.y);
		// Moving down grows the height, which is why Y is negated. The example above gives 102 by
		// 102 from 72 by 72, truncated to whole pixels. X, Y and the snapshot are left unchanged.
		int w = (int)(this._adjustBaseParamWindowRect.width + difX);
		int h = (int)(this._adjustBaseParamWindowRect.height + difY);
		this.SetFaceCameraWindowW(w);
		this.SetFaceCameraWindowH(h);
		this._faceCameraWindowSprite.width = w + VideoHostingHUDFaceCamera.FACECAMERAWINDOW_BG_MARGIN_X;
		this._faceCameraWindowSprite.height = h + VideoHostingHUDFaceCamera.FACECAMERAWINDOW_BG_MARGIN_Y;
		this._faceCameraWindowCollision.size = new Vector3(w, h, 0.0f);
		this._faceCameraWindowCollision.center = new Vector3(w * 0.5f, -h * 0.5f, 0.0f);
	}

	/// <summary>
	/// ウィンドウがドラッグされた時のコールバック
	/// </summary>
	private void OnDragButtonFace(GameObject obj, Vector2 delta)
	{
		if(!this._isAdjustFaceCameraWindow)return;
		if(!Input.GetMouseButton(0))return;

		Vector3 mpos = Input.mousePosition;
		mpos.x += this._touchOffsetWindowScr.x;
		mpos.y += this._touchOffsetWindowScr.y;
		// ウィンドウがカメラ位置を超えないように移動
		int bufMMinX = 0;
		// Anchor x stays between 0 and Screen.width - (W + 40), and anchor y stays no lower than
		// 90 + H + 20. On a 1280-wide screen with a 72 by 72 window, that is x up to 1168 and y
		// from 182.
		int bufMMaxW = Screen.width - (this.GetFaceCameraWindowW() + FACECAMERAWINDOW_MARGIN_X_LEFT + FACECAMERAWINDOW_MARGIN_X_RIGHT);
		int bufMMinH = FACECAMERAWINDOW_MARGIN_Y_BOTTOM + (this.GetFaceCameraWindowH() + FACECAMERAWINDOW_MARGIN_Y_TOP);
		int bufMMaxH = Screen.height - FACECAMERAWINDOW_MARGIN_Y_TOP + FACECAMERAWINDOW_MARGIN_Y_TOP;
		mpos.x = Mathf.Clamp(mpos.x, bufMMinX, bufMMaxW);
		mpos.y = Mathf.Clamp(mpos.y, bufMMinH, bufMMaxH);
		// ウィンドウ移動
		this._faceCameraWindowTrans.position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(mpos);
		
		// 位置設定
		this.SetFaceCameraWindowX((int)mpos.x + FACECAMERAWINDOW_MARGIN_X_LEFT);
		// This is the inverse of the mapping in Init, so the stored X and Y again sit 20 pixels
		// right of and below the anchor.
		this.SetFaceCameraWindowY((int)mpos.y - FACECAMERAWINDOW_MARGIN_Y_TOP);

		// サムを移動
		this.UpdateFaceCameraThumbPosToWindow();
		// ウィンドウ移動を調整したので、調整基準位置の情報を更新
		this.CheckAdjustBaseParam();
	}

	/// <summary>
	/// 調整ベース時に必要な情報を取得
	/// </summary>
	private void CheckAdjustBaseParam()
	{
		this._adjustBaseParamWindowRect.x = this.GetFaceCameraWindowX();
		this._adjustBaseParamWindowRect.y = this.GetFaceCameraWindowY();
		this._adjustBaseParamWindowRect.width = this.GetFaceCameraWindowW();
		this._adjustBaseParamWindowRect.height = this.GetFaceCameraWindowH();
		this._adjustBaseParamThumbPosScr = UIManager.GetInstance().getCamera().WorldToScreenPoint(this._adjustFaceCameraThumbTrans.position);

		// Growth is limited by the smallest of four room values: before width reaches 400, before
		// height reaches 400, from the right edge to the right margin, and from the bottom edge to
		// the bottom margin. With a 1280-wide screen, X 100, Y 600 and a 72 by 72 window, these
		// are 328, 328, 1088 and 438. The limit is therefore 328, and the window grows to at most
		// 400 by 400.
		int hW = (int)(400.0f - this._adjustBaseParamWindowRect.width);
		int hH = (int)(400.0f - this._adjustBaseParamWindowRect.height);
		int dW = (int)(Screen.width - FACECAMERAWINDOW_MARGIN_X_RIGHT - (this._adjustBaseParamWindowRect.x + this._adjustBaseParamWindowRect.width));
		int dH = (int)(this._adjustBaseParamWindowRect.y - this._adjustBaseParamWindowRect.height - FACECAMERAWINDOW_MARGIN_Y_BOTTOM);

		int m = Mathf.Min(hW, dW);
		hH = Mathf.Min(hH, dH);
		int limit = Mathf.Min(m, hH);

		// The top-left limit stops shrinking at 72 on each axis; the bottom-right limit allows
		// growth by the same limit on both axes.
		this._adjustBaseParamThumbPosLimitTL.x = this._adjustBaseParamThumbPosScr.x - (this._adjustBaseParamWindowRect.width - 72);
		this._adjustBaseParamThumbPosLimitTL.y = this._adjustBaseParamThumbPosScr.y + (this._adjustBaseParamWindowRect.height - 72);
		this._adjustBaseParamThumbPosLimitBR.x = this._adjustBaseParamThumbPosScr.x + limit;
		this._adjustBaseParamThumbPosLimitBR.y = this._adjustBaseParamThumbPosScr.y - limit;
	}
}
