/*
 * Runs a looping banner carousel on the home page. Once the base class reports creation finished,
 * CreateBannerImage copies the banner list and instantiates one object per banner under the wrap
 * content. When there is more than one banner, it also builds one pager marker per banner. Update
 * starts slides from three sources: each banner's change timer, horizontal drags past a threshold,
 * and held arrow buttons. All of them go through SlideStartSetting, which steps _bannerNo
 * cyclically, recentres the wrap content and refreshes the markers. The _isAnimation and
 * _isCanSlide flags make a new slide wait until _OnFinishedCenterChild clears _isAnimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マイページのバナー(Prefab化されているのでセットされているものは基本編集不要)
/// </summary>
public class MyPageBanner : MyPageBannerBase
{
    [SerializeField]
    protected UICenterOnChild _uiCenterOnChild;
    [SerializeField]
    protected GameObject _pagerPrefab;
    [SerializeField]
    protected UIWrapContent _uiWrapContent;
    [SerializeField]
    protected GameObject _pagerBaseObject;

    //ボタン
    [SerializeField]
    protected GameObject _buttonBase;
    [SerializeField]
    protected GameObject _buttonLeftObject;
    [SerializeField]
    protected GameObject _buttonRightObject;

    [SerializeField]
    private GameObject _bgObject;

    //定数
    private const int SLIDE_LIMIT_VALUE = 30;
    private const string PAGER_OFF_SPRITE_NAME = "carousel_marker_off";
    private const string PAGER_ON_SPRITE_NAME = "carousel_marker_on";
    private const string CSV_NAME = "banner";

    //変数
    protected bool _isAnimation = false;     //アニメーション中フラグ
    protected bool _isCanSlide = false;      //スライド動作可能か

    /// <summary>
    /// Set when a press starts on a banner; cleared by a click, by any slide, or on disable. Drag
    /// detection in slideMoveUpdate only runs while it is set.
    /// </summary>
    protected bool _isClickStart = false;
    /// <summary>
    /// Screen position from which drag distance is measured.
    /// </summary>
    protected Vector3 _touchPoint = new Vector3();
    /// <summary>
    /// Index of the centred banner, from 0 to Count-1; it is also the name of its child under the
    /// wrap content.
    /// </summary>
    protected int _bannerNo = 0;

    /// <summary>
    /// Created only when there are at least two banners, with one marker per banner at the same
    /// index.
    /// </summary>
    protected List<UISprite> _pagerSpriteList;
    /// <summary>
    /// Seconds since the last slide; SlideStartSetting resets it to 0.
    /// </summary>
    protected float _updateTimer = 0;
    /// <summary>
    /// Wrap child currently centred; the two-banner repositioning measures from it.
    /// </summary>
    protected GameObject _centerObject = null;

    /// <summary>
    /// Right steps to the next banner (index + 1) and Left to the previous one.
    /// </summary>
    protected enum MoveSide
    {
        Left,
        Right,
    }

    /// <summary>
    /// Stay true while the arrow button is held, so Update slides again each time centring
    /// finishes.
    /// </summary>
    protected bool _isLeftButtonPressed;
    protected bool _isRightButtonPressed;

    //----------------------------------------------.
    // Functions.
    //----------------------------------------------.
    private void Start()
    {
        // onPress fires on both press and release, so the flags follow the held state.
        UIEventListener.Get(_buttonLeftObject).onPress = LeftButtonOnPress;
        UIEventListener.Get(_buttonRightObject).onPress = RightButtonOnPress;
    }

    private void Update()
    {
        if (IsCreateEnd)
        {
            // Runs first so it can re-enable _isCanSlide this frame. Each slide clears
            // _isCanSlide, so at most one slide starts per frame.
            slideMoveUpdate();
            if (_bannerList.Count > 1 && _isCanSlide)
            {
                //表示更新処理
                _updateTimer += Time.deltaTime;
                {
                    // Each banner has its own dwell time: with _changeTime 5, the timer adds frame
                    // times and the carousel slides right once 5 s have passed.
                    float changeTime = _bannerList[_bannerNo]._changeTime; //バナーのスライドする時間
                    if (_updateTimer >= changeTime)
                    {
                        SlideStartSetting(MoveSide.Right);
                    }
                }
            }
            if (_isCanSlide)
            {
                // If both buttons are held, Left takes precedence.
                if (_isLeftButtonPressed)
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
                    SlideStartSetting(MoveSide.Left);
                }
                else if (_isRightButtonPressed)
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
                    SlideStartSetting(MoveSide.Right);
                }
            }
        }
    }

    protected override IEnumerator CreateBannerImage()
    {
        // A new list is built from the shared data, so _bannerList can change size independently
        // of that data.
        _bannerList = new List<BannerInfo>(Wizard.Data.MyPage.data._bannerList);
        if (!IsEnableBanner)
        {
            //バナーがない場合はゲーム内バナーを非表示に
            gameObject.SetActive(false);
            yield break;
        }

        // Banner images are loaded before any banner objects are created.
        yield return LoadBannerImage();

        // Creation waits, polling once per frame, until the banner is active in the hierarchy.
        while (!gameObject.activeInHierarchy)
        {
            yield return null;
        }

        for (int count = 0; count < _bannerList.Count; count++)
        {
            // Local scale and position are reset after parenting so every banner starts at the
            // wrap content's origin.
            GameObject bannerObject = GameObject.Instantiate(_bannerImagePrefab) as GameObject;
            bannerObject.transform.SetParent(_uiWrapContent.transform);
            bannerObject.transform.localScale = Vector3.one;
            bannerObject.transform.localPosition = Vector3.zero;
            _bannerList[count].BannerGameObject = bannerObject;
        }
        // Registered before the sort, whose item updates rename the children to their indices; the
        // Find calls below depend on those names.
        _uiWrapContent.onInitializeItem = _OnInitializeItem;

        _uiWrapContent.SortBasedOnScrollMovement();
        _uiCenterOnChild.onFinished = _OnFinishedCenterChild;

        //ページャーの作成
        if (_bannerList.Count > 1)
        {
            //間に入る前の位置の調整
            GameObject tmpObject = _uiWrapContent.transform.Find("0").gameObject;
            // Places the last banner one item width left of banner 0, e.g. at x = -600 when
            // itemSize is 600 and banner 0 sits at 0, so the previous banner already lies to the
            // left.
            _uiWrapContent.transform.Find((_bannerList.Count - 1).ToString()).gameObject.transform.localPosition =
                new Vector3(
                    tmpObject.transform.localPosition.x - _uiWrapContent.itemSize,
                    tmpObject.transform.localPosition.y,
                    tmpObject.transform.localPosition.z
            );

            _pagerSpriteList = new List<UISprite>();
            for (int count = 0; count < _bannerList.Count; count++)
            {
                GameObject objTmp = GameObject.Instantiate(_pagerPrefab) as GameObject;
                objTmp.transform.SetParent(_pagerBaseObject.transform);
                objTmp.transform.localScale = Vector3.one;
                objTmp.transform.localPosition = Vector3.zero;
                objTmp.name = count.ToString();
                _pagerSpriteList.Add(objTmp.GetComponent<UISprite>());
            }

            // Lights the marker for the starting banner.
            _PagerUpDate();

            UIGrid unityUIGrid = _pagerBaseObject.GetComponent<UIGrid>();
            unityUIGrid.enabled = true;

            // Shifts the grid left by half its span to centre the markers on the original x, e.g.
            // a 20-unit cellWidth with 5 banners moves it 20*4/2 = 40 left.
            float posX = unityUIGrid.transform.localPosition.x - ((unityUIGrid.cellWidth * (_bannerList.Count - 1)) / 2);
            unityUIGrid.transform.localPosition = new Vector3(
            posX,
                unityUIGrid.transform.localPosition.y,
                unityUIGrid.transform.localPosition.z);
        }
        else
        {
            // With a single banner, no pager is built and the arrow buttons are hidden.
            _buttonBase.SetActive(false);
        }
        _centerObject = _uiWrapContent.transform.Find(_bannerNo.ToString()).gameObject;
    }


    protected void BannerOnPress(GameObject inObject, bool inState)
    {
        // Acts only on the press-down frame of mouse button 0; releases are ignored here.
        if ((inState) && Input.GetMouseButtonDown(0))
        {
            _touchPoint = Input.mousePosition;
            _isClickStart = true;
            _isCanSlide = true;
            StartCoroutine(BannerPressAnimation(inObject));
        }
    }

    /// <summary>
    /// Re-enables sliding whenever no centring is running. While a banner press is held, a drag
    /// more than SLIDE_LIMIT_VALUE pixels left moves to the next banner and right to the previous:
    /// a press at x=200 dragged to 169 slides Right.
    /// </summary>
    private void slideMoveUpdate()
    {
        if (!_isAnimation)
        {
            _isCanSlide = true;
        }
        if (_isClickStart && Input.GetMouseButton(0) && _isCanSlide)
        {
            if (Input.mousePosition.x < _touchPoint.x - SLIDE_LIMIT_VALUE)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
                SlideStartSetting(MoveSide.Right);
            }
            else if (Input.mousePosition.x > _touchPoint.x + SLIDE_LIMIT_VALUE)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
                SlideStartSetting(MoveSide.Left);
            }
        }
    }

    protected void LeftButtonOnPress(GameObject inObject, bool isPressed)
    {
        _isLeftButtonPressed = isPressed;
        // Clearing _isAnimation lets a newly pressed button slide at once, even in mid-centring.
        _OnFinishedCenterChild();
    }

    protected void RightButtonOnPress(GameObject inObject, bool isPressed)
    {
        _isRightButtonPressed = isPressed;
        _OnFinishedCenterChild();
    }

    /// <summary>
    /// Blocks further slides until centring finishes, ends drag tracking and restarts the timer.
    /// The index wraps: with 4 banners, Left from 0 gives 3 and Right from 3 gives 4 % 4 = 0.
    /// </summary>
    protected void SlideStartSetting(MoveSide inMoveSide)
    {
        _isAnimation = true;
        _isCanSlide = false;
        _isClickStart = false;
        _touchPoint = Input.mousePosition;
        _updateTimer = 0;  
        
        if ( inMoveSide == MoveSide.Left )
        {
            _bannerNo = _bannerNo -1 < 0 ? _bannerList.Count - 1 : _bannerNo - 1;
        }
        else
        {
            _bannerNo = (_bannerNo + 1) % _bannerList.Count;
        }

        //バナーが２枚しかないときの位置の調整
        if (_bannerList.Count == 2) {
            GameObject tmpObject = _uiWrapContent.transform.Find(_bannerNo.ToString()).gameObject;
            Vector3 tmpVec3 = _centerObject.transform.localPosition;
            if (inMoveSide == MoveSide.Left)
            {
                tmpVec3.x -= _uiWrapContent.itemSize;
                tmpObject.transform.localPosition = tmpVec3;
            }
            else
            {
                tmpVec3.x += _uiWrapContent.itemSize;
                tmpObject.transform.localPosition = tmpVec3;
            }
        }

        _centerObject = _uiWrapContent.transform.Find(_bannerNo.ToString()).gameObject;
        // When centring finishes, _uiCenterOnChild.onFinished, set in CreateBannerImage, calls
        // _OnFinishedCenterChild.
        _uiCenterOnChild.CenterOn(_centerObject.transform);
        _PagerUpDate();
    }

    /// <summary>
    /// wrapIndex serves as both the banner index and the child's name; the click handler ends drag
    /// tracking so a tap is not taken as a drag.
    /// </summary>
    protected void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        int tmpWrapIndex = wrapIndex;
        UIEventListener.Get(go).onPress = BannerOnPress;
        go.name = tmpWrapIndex.ToString();
        InitializeEventHandler(go, _bannerList[tmpWrapIndex]);
        UIEventListener.Get(go).onClick += gameobject => { _isClickStart = false; };
    }

    protected void _OnFinishedCenterChild()
    {
        _isAnimation = false;
    }

    protected void _PagerUpDate()
    {
        // No markers exist with a single banner, hence the guard.
        if (_bannerList.Count > 1)
        {
            for (int i = 0; i < _bannerList.Count; i++)
            {
                if (i == _bannerNo)
                {
                    _pagerSpriteList[i].spriteName = PAGER_ON_SPRITE_NAME;
                }
                else
                {
                    _pagerSpriteList[i].spriteName = PAGER_OFF_SPRITE_NAME;
                }
            }
        }
    }


    /// <summary>
    /// Scales the pressed banner up while the mouse stays down and back on release; objects without
    /// a TweenScale are skipped.
    /// </summary>
    private IEnumerator BannerPressAnimation(GameObject inTweenObject)
    {
        //インスタンス取得チェック
        TweenScale tweenScaleComponent = inTweenObject.GetComponent<TweenScale>();
        if (tweenScaleComponent == null)
        {
            yield break;
        }

        tweenScaleComponent.PlayForward();

        while (Input.GetMouseButton(0))
        {
            yield return null;
        }

        tweenScaleComponent.PlayReverse();
    }

    protected void OnDisable()
    {
        // Drops any press in progress so it cannot trigger a slide after re-enable.
        _isClickStart = false;
    }

    /// <summary>
    /// 受け取ったオブジェクトを自身の子階層に移動
    /// </summary>
    public void SetChild( GameObject obj )
    {
        // Assigning transform.parent keeps the object's world position.
        obj.transform.parent = _bgObject.transform;
    }
}
