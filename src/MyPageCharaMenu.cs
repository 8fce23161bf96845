/*
 * Drives the home-page card carousel as a horizontal UIScrollView whose x position is mapped to
 * both a card index and a rotation angle for CardMainObj. Start lays out 40 textures 100 units
 * apart as centring targets, restores the saved index, wires the evolve button, and hooks drag
 * events on the collider to measure flick speed. Update runs only when IsAbleUpdate allows. It
 * first recentres on the saved index; after that, each frame it derives the index and angle from
 * the scroll position and notifies cardManager when they change. It also decays the flick speed
 * until the scroll springs onto the nearest card. _currentIndex is shared by the evolve button,
 * the save and get methods and the centring code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Wizard;

public class MyPageCharaMenu : MonoBehaviour
{
    [SerializeField]
    private UIButton sinkaButton;

    [SerializeField]
    private UILabel labelSinkaButton;

    [SerializeField]
    private UITexture originalTex;

    [SerializeField]
    private GameObject texBase;
    private UITexture[] caharaTex;

    [SerializeField]
    private GameObject _rightBase;
    /// <summary>
    /// Position of the owned-card list used when the player owns no custom backgrounds.
    /// </summary>
    readonly Vector3 RIGHT_BASE_NO_CUSTOM_BG_POSITION = new Vector3(505, 0, -50);

    /// <summary>
    /// Recorded once, on the first OnEnable, so the shift can be undone later.
    /// </summary>
    private Vector3 _rightBaseDefaultPosition;

    bool _isFirstCallOnEnable = true;

    // MyPageCenterCardからゲット
    [SerializeField]
    private MyPageCenterCard cardManager;
    [SerializeField]
    private GameObject CardMainObj;
    [SerializeField]
    private UIScrollView scroll;
    [SerializeField]
    private GameObject scrollColliderObj;
    [SerializeField]
    private UICenterOnChild scrollCenterOnChild;
    /// <summary>
    /// Spacing of the centring targets and the divisor that turns scroll x into a card index; it
    /// matches the 100-unit spacing in Start.
    /// </summary>
    private const float SCROLL_X_SIZE = 100f;   // カードのサイズを少し小さめにして重なるように

    /// <summary>
    /// Last applied angle, so the rotation is only reapplied when it changes.
    /// </summary>
    float _beforeCircleAngle;

    /// <summary>
    /// Direction of the current drag or flick; Update scrolls by a positive amount when it is true.
    /// </summary>
    bool _isClockwise;
    /// <summary>
    /// Flick speed; zero or below means no flick is running.
    /// </summary>
    float _currentSpeed;
    [SerializeField]
    float InitialSpeed = 22.0f;
    [SerializeField]
    float DecelerationBase = 3.5f;
    [SerializeField]
    float DecelerationAdd = 10.0f;
    /// <summary>
    /// Grows each frame during a flick, so the slowdown accelerates.
    /// </summary>
    float _currentDeceleration;
    [SerializeField]
    float DragSpeed = 2.1f;
    [SerializeField]
    float DragSpeed2 = 0.1f;
    struct DragInfo
    {
        public DragInfo(float time, float posX)
        {
            this.time = time;
            this.posX = posX;
        }
        public float time;
        public float posX;
    }

    /// <summary>
    /// AppEntry.CheckMyDataLoad後の強制表示かどうか
    /// </summary>
    public bool IsForceActive { get; set; }

    /// <summary>
    /// カード進化ボタンTween制御用
    /// </summary>
    public UIButton EvolutionButton{ get{ return sinkaButton; } }

    /// <summary>
    /// Tells the next Update to refresh the evolve button after enabling.
    /// </summary>
    bool _isOnEnable;

    /// <summary>
    /// Pointer samples since the drag started or last reversed.
    /// </summary>
    IList<DragInfo> _dragInfoList;
    
    int _currentIndex;
    /// <summary>
    /// Starts at -1 so the first computed index counts as a change.
    /// </summary>
    int _oldIndex = -1;
    bool _isFirstUpdate = true;
    private float _soundTimer = 0.0f;

    const string LABEL_BUTTON_EVO_TEXT = "Card_0030";   // 進化ボタンのラベルのシステムテキスト
    const string LABEL_BUTTON_RETURN_TEXT = "Card_0067";   // 進化ボタンのラベルのシステムテキスト

    void Start()
    {
        // 40 targets at x = i*100, named by index, spanning the 4000-unit cycle that Update wraps
        // over.
        caharaTex = new UITexture[40];

        for (int i = 0;i < 40;++i)
        {
            caharaTex[i] = UnityEngine.Object.Instantiate(originalTex) as UITexture;
            caharaTex[i].transform.parent = texBase.transform;
            caharaTex[i].transform.localScale = new Vector3(0.35f, 0.35f, 1.0f);
            caharaTex[i].transform.transform.localPosition = new Vector3(i * 100.0f, 0.0f, 0.0f);
            caharaTex[i].gameObject.name = i.ToString();
        }

        originalTex.gameObject.SetActive(false);

        // The index is restored before the button state is first computed from it.
        LoadCenterCardIndex();

        // Cleared first so this handler is the only one.
        sinkaButton.onClick.Clear();
        sinkaButton.onClick.Add(new EventDelegate(
            () =>
            {
                // Presses are ignored while a card rotation tween is running.
                if (cardManager.CardDetail.IsCardObjRotateTween)
                {
                    return;
                }

                cardManager.ChangeEvoDisplay(_currentIndex);
                cardManager.PlayCardRotationAnime(_currentIndex, cardManager.IsAfterEvolution(_currentIndex));

                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MYPAGE_EVOLVE);
                GameMgr.GetIns().GetEffectMgr().Stop( EffectMgr.EffectType.CMN_MYPAGE_EVO_1 );
                GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_MYPAGE_EVO_1, new Vector3(0.0f,0.3f,0.0f), null);
                ChangeStateSinkaButton(_currentIndex);
            }
        ));
        ChangeStateSinkaButton(_currentIndex);

        if (null == _dragInfoList)
        {
            _dragInfoList = new List<DragInfo>();
        }
        // A tap stops any running flick.
        UIEventListener.Get(scrollColliderObj).onClick += delegate(GameObject GameObject)
        {
            _currentSpeed = 0.0f;
        };
        UIEventListener.Get(scrollColliderObj).onDragStart += delegate(GameObject GameObject)
        {
            _dragInfoList.Clear();
            _dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
        };
        // Movement with delta.x < 0 continues a clockwise drag, and delta.x >= 0 continues the
        // other direction; a reversal stops the flick, flips the direction and restarts sampling.
        UIEventListener.Get(scrollColliderObj).onDrag += delegate(GameObject g, Vector2 delta)
        {
            if ((_isClockwise && delta.x < 0)
            || (false == _isClockwise && delta.x >= 0))
            {
                _dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
            }
            else
            {
                _currentSpeed = 0.0f;

                _isClockwise = !_isClockwise;
                _dragInfoList.Clear();
                _dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));
            }
        };
        // Turns the samples into a flick. For example, moving 0.5 units in 0.1 s gives 5, which is
        // at least DragSpeed. If the last two samples are also fast enough, _currentSpeed =
        // 22*5*0.1 = 11. Zero time or zero distance starts no flick.
        UIEventListener.Get(scrollColliderObj).onDragEnd += delegate(GameObject GameObject)
        {
            _dragInfoList.Add(new DragInfo(Time.time, GetLastTouchPos().x));

            int endIndex = (_dragInfoList.Count - 1);

            _currentSpeed = 0;

            float deltaTime = Mathf.Abs(_dragInfoList[endIndex].time - _dragInfoList[0].time);
            if (deltaTime <= float.Epsilon)
            {
                return;
            }
            float deltaPos = Mathf.Abs(_dragInfoList[endIndex].posX - _dragInfoList[0].posX);
            if (deltaPos <= float.Epsilon)
            {
                return;
            }

            float currentDragSpeed = deltaPos / deltaTime;
            if (currentDragSpeed < DragSpeed)
            {
                return;
            }

            // Checks the recent speed, from the sample two before the last, so a drag that stopped
            // before release does not fling.
            int speedDecisionCount = 2;
            if (speedDecisionCount <= endIndex)
            {
                deltaTime = Mathf.Abs(_dragInfoList[endIndex].time - _dragInfoList[endIndex - speedDecisionCount].time);
                if (deltaTime <= float.Epsilon)
                {
                    return;
                }
                deltaPos = Mathf.Abs(_dragInfoList[endIndex].posX - _dragInfoList[endIndex - speedDecisionCount].posX);
                if (deltaPos <= float.Epsilon)
                {
                    return;
                }

                currentDragSpeed = deltaPos / deltaTime;
                if (currentDragSpeed < DragSpeed2)
                {
                    return;
                }
            }

            _currentSpeed = (InitialSpeed * currentDragSpeed) * 0.1f;
            _currentDeceleration = DecelerationBase;
        };
    }
 
    /// <summary>
    /// Scrolling only updates once the card manager has finished creation, MyPageMenu's cards have
    /// loaded, and cardManager allows movement.
    /// </summary>
    bool IsAbleUpdate()
    {
        if (false == UIManager.GetInstance().getUIBase_CardManager().getCreateEndFlag())
        {
			return false;
        }
        if (false == MyPageMenu.Instance.IsCardLoadFinish)
        {
            return false;
        }
        if (false == cardManager.canMyPageCardMove())
        {
            return false;
        }

        return true;
    }

    void Update()
    {
        if (!IsAbleUpdate())
        {
            return;
        }

        if (_isFirstUpdate == true)
        {
            _isFirstUpdate = false;
            ScrollCenterOn(_currentIndex, SCROLL_X_SIZE);   // 0.15f程度の補正値だとバネ演出が終了前に動いてしまうため、テーブルと合わせる
            return;
        }

        if (_soundTimer > 0.0f)
        {
            _soundTimer -= Time.deltaTime;
        }

        // ボタンの制御
        if (_isOnEnable)
        {
            _isOnEnable = false;
            ChangeStateSinkaButton(_currentIndex);
        }

        // カードのposからカードのindexと回転値を取得

        // カードスクロール部の座標取得
        var v = scroll.gameObject.transform.localPosition;
        // 1度あたりの移動量取得
        float tmp = -4000f;
        // About -11.11 units per degree, so scroll x = -2000 gives an angle of 180.
        float c = tmp / 360f;
        // 現在座標から回転値取得
        float _n = v.x / c;

        // カードスクロール部の座標をそのままカード内テクスチャの位置に使用すると1枚目側が01と10で表示される
        float x = v.x - 50f;
        // Wraps the shifted x into [-4000, 0). For example, v.x = 120 gives 70, then -3930, which
        // is index 39; v.x = -250 gives -300, which is index 3.
        while (x >= 0f) { x = x + tmp; }
        while (x < tmp) { x = x - tmp; }
        // カードスクロール部の座標からカードの決定順を取得
        int index = (int)Mathf.Abs(x/SCROLL_X_SIZE);

        // On a card change, the scroll sound plays at most every 0.1 s and not during fades; the
        // selection, the button and the evolve effect are all updated.
        if (_oldIndex != index)
        {
            if (false == UIManager.GetInstance().isFading() && _soundTimer <= 0.0f)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_SCROLL);
                _soundTimer = 0.1f;
            }
            _currentIndex = index;
            _oldIndex = _currentIndex;
            cardManager.UpdateSelectCard();

            ChangeStateSinkaButton(_currentIndex);
			GameMgr.GetIns().GetEffectMgr().Stop( EffectMgr.EffectType.CMN_MYPAGE_EVO_1 );
        }

        if (_beforeCircleAngle != _n)
        {
            _beforeCircleAngle = _n;
            CardMainObj.transform.eulerAngles = new Vector3(0, _n, 0);

            cardManager.SetCardTransform();
        }

        // Deceleration rises by DecelerationAdd per second. Starting at speed 11 and 60 fps, the
        // first frame gives deceleration ≈ 3.67, speed ≈ 10.94, and a scroll of ≈ 0.018 in the
        // drag direction. Once speed reaches zero, the scroll springs onto the current card.
        if (0.0f < _currentSpeed)
        {
            float deltaTime = Time.deltaTime;

            _currentDeceleration += (DecelerationAdd * deltaTime);
            _currentSpeed -= (_currentDeceleration * deltaTime);

            if (0.0f < _currentSpeed)
            {
                float tmpCurentSpeed = _currentSpeed * deltaTime;
                tmpCurentSpeed *= _isClockwise? 1.0f: -1.0f;
                tmpCurentSpeed /= 10.0f;

                scroll.Scroll(tmpCurentSpeed);
            }
            else
            {
                ScrollCenterOn(index, 1f);
            }
        }
    }

    private void ChangeStateSinkaButton(int index)
    {
        // The button is hidden for cards that cannot evolve; otherwise its label offers either to
        // evolve or to return.
        if(cardManager.isEvo(index) == false)
        {
            sinkaButton.gameObject.SetActive(false);
            return;
        }

        sinkaButton.gameObject.SetActive(true);

        // ラベルの表示切替
        if (cardManager.IsAfterEvolution(index))
        {
            labelSinkaButton.text = Data.SystemText.Get(LABEL_BUTTON_RETURN_TEXT);
        }
        else
        {
            labelSinkaButton.text = Data.SystemText.Get(LABEL_BUTTON_EVO_TEXT);
        }
    }

    void OnEnable()
    {
        if (_isFirstCallOnEnable)
        {
            _rightBaseDefaultPosition = _rightBase.transform.localPosition;
            _isFirstCallOnEnable = false;
        }

        // 背景設定が存在しない場合は所持カード一覧の表示位置をズラす
        if (Data.Load.data.AcquiredMyPageBGList.Count == 0)
        {
            _rightBase.transform.localPosition = RIGHT_BASE_NO_CUSTOM_BG_POSITION;
        }
        else
        {
            _rightBase.transform.localPosition = _rightBaseDefaultPosition;
        }
        

        _currentSpeed = 0;
        _isOnEnable = true;

        cardManager.CardDetail.ResetAngleCardObj();

        // The collider is switched off when the menu is shown by force, which disables drag input.
        scrollColliderObj.SetActive(!IsForceActive);
    }

    void OnDisable()
    {
        // カード詳細の非表示
        if (cardManager.CardDetail.CardDetailWindow == null)
        {
            return;
        }

        cardManager.CardDetail.CardDetailWindow.HideDetail();
    }

    /// <summary>
    /// プレイヤープリファレンスからマイページで一番最初に表示されるカードのIndexを取得
    /// </summary>
    void LoadCenterCardIndex()
    {
        // Read on Start and written by SaveCenterCardIndex, so the centred card persists between
        // visits.
        _currentIndex = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.HOME_CENTER_CARD_INDEX);
    }



	/// <summary>
	/// 現在マイページで表示中のカードのIndexを保存
	/// </summary>
	public void SaveCenterCardIndex()
	{
		PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.HOME_CENTER_CARD_INDEX, _currentIndex);
	}

    /// <summary>
    /// 現在マイページで表示中のカードのIndexを取得
    /// </summary>
    public int getNowSelIndex()
    {
        return _currentIndex;
    }

    Vector2 GetLastTouchPos()
    {
        // Last NGUI event position converted to world space; callers use only x.
        return UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
    }

    void ScrollCenterOn(int index)
    {
        scrollCenterOnChild.CenterOn(caharaTex[index].transform);
    }
    /// <summary>
    /// The changed spring strength applies to this one CenterOn call and is then restored.
    /// </summary>
    void ScrollCenterOn(int index, float springStrength)
    {
        float oldSpringStrength = scrollCenterOnChild.springStrength;
        scrollCenterOnChild.springStrength = springStrength;

        scrollCenterOnChild.CenterOn(caharaTex[index].transform);

        scrollCenterOnChild.springStrength = oldSpringStrength;
    }
}
