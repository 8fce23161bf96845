/*
 * Shows a carousel of banner textures inside a dialog using only two UITexture objects that take
 * turns. On each page change the hidden object is placed one content width to the side of the
 * visible one and given the next texture. UICenterOnChild then animates the view onto it. Drags,
 * the arrow buttons and a five-second idle timer all go through ChangePage, which wraps the index
 * and updates the dialog title and the indicator toggles. _isAnimation blocks drags and
 * auto-scroll until the centering callback clears it, and _isCreateEnd keeps Update idle until
 * Init has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard{
public partial class BannerDialog : MonoBehaviour {

    /// <summary>
    /// Horizontal distance between the two banner objects, and the step added to or subtracted from
    /// x on each page change.
    /// </summary>
    [SerializeField] int _widthContentSize = 830;
    [SerializeField] UICenterOnChild _uiCenterOnChild;
    [SerializeField] UITexture _bannerObj_1;
    [SerializeField] UITexture _bannerObj_2;
    [SerializeField] BoxCollider _flickCollider;
    [SerializeField] BoxCollider _leftButton;
    [SerializeField] BoxCollider _rightButton;
    [SerializeField] UIToggle indicatorBase;

    UITexture _currentBannerObj;
    int _currentTextureIndex;
    List<Texture> _listBannerTexture;
    bool _isAnimation = false;
    List<string> _bannerTitleList;
    DialogBase _dialog;

    /// <summary>
    /// Drag distance threshold on the x axis. A single drag delta must reach 70 in either direction
    /// to turn the page.
    /// </summary>
    const float DRAG_DEGREE = 70.0f;
    const float AUTO_SCROLL_TIME = 5f;
    float _autoScrollTimer;
    List<UIToggle> _indicatorList = new List<UIToggle>();
    bool _isCreateEnd;

   void Start () {
        UIEventListener.Get(_flickCollider.gameObject).onDrag += OnDragPanel;
        UIEventListener.Get(_rightButton.gameObject).onClick += (g) =>
        {
            NextPage();
        };

        UIEventListener.Get(_leftButton.gameObject).onClick += (g) =>
        {
            PrevPage();
        };
    }

    /// <summary>
    /// The timer advances only while there is more than one banner and no animation. ChangePage
    /// resets it to zero, so any manual page change restarts the five-second count.
    /// </summary>
    void Update()
    {
        if (_isCreateEnd && _listBannerTexture.Count > 1 && !_isAnimation)
        {
            _autoScrollTimer += Time.deltaTime;
            if (_autoScrollTimer >= AUTO_SCROLL_TIME)
            {
                NextPage();
            }
        }
    }

    /// <summary>
    /// The texture list is stored and used directly. Titles are looked up with the same index as
    /// textures, so a non-null title list needs at least as many entries. Three textures, for
    /// example, give the base indicator plus two clones.
    /// </summary>
    public void Init(List<Texture> bannerTextureList, List<string> bannerTitleList, DialogBase dialog)
    {
        _listBannerTexture = bannerTextureList;
        _currentTextureIndex = 0;
        _currentBannerObj = _bannerObj_1;
        _bannerTitleList = bannerTitleList;
        _dialog = dialog;

        _uiCenterOnChild.onFinished = _OnFinishedCenterChild;

        _bannerObj_1.transform.localPosition = Vector3.zero;
        _bannerObj_2.transform.localPosition = new Vector3(_widthContentSize, 0, 0);

        //インジケーター再設定
        var parentObj = indicatorBase.transform.parent.gameObject;

        if (_listBannerTexture.Count <= 1)
        {
            //最大枚数が1だったらインジケーター無し
            parentObj.SetActive(false);
            _rightButton.gameObject.SetActive(false);
            _leftButton.gameObject.SetActive(false);
            _bannerObj_2.gameObject.SetActive(false);
        }
        else
        {
            parentObj.SetActive(true);
            _rightButton.gameObject.SetActive(true);
            _leftButton.gameObject.SetActive(true);
            // The base toggle is reused as the first indicator. Only the extra pages get clones.
            _indicatorList.Add(indicatorBase);

            for (int i = 1; i < _listBannerTexture.Count; i++)
            {
                _indicatorList.Add(NGUITools.AddChild(parentObj, indicatorBase.gameObject).GetComponent<UIToggle>());
            }

            parentObj.GetComponent<UIGrid>().Reposition();

            UpdateIndicator(_currentTextureIndex);
        }

        //一枚目のみ入力
        _bannerObj_1.mainTexture = _listBannerTexture[_currentTextureIndex];
        // With a null dialog or a null title list, the title is left unchanged.
        UpdateDialogTitle(_currentTextureIndex);
        _isCreateEnd = true;
    }

    void _OnFinishedCenterChild()
    {
        _isAnimation = false;
    }

    /// <summary>
    /// ドラッグで画像送り
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="dir">Dir.</param>
    void OnDragPanel(GameObject obj, Vector2 dir)
    {
        // Drags are ignored while centering runs, so one long drag cannot skip several pages.
        if (_isAnimation)
        {
            return;
        }

        // A rightward drag shows the previous page and a leftward drag shows the next one.
        if (dir.x >= DRAG_DEGREE)
        {
            PrevPage();
        }
        else if (dir.x <= -DRAG_DEGREE)
        {
            NextPage();
        }
    }

    void NextPage()
    {
        ChangePage(_currentTextureIndex + 1);
    }

    void PrevPage()
    {
        ChangePage(_currentTextureIndex - 1);
    }

    /// <summary>
    /// ページ切り替え処理
    /// </summary>
    void ChangePage(int index)
    {
        // Compares the index before wrapping.
        if (_currentTextureIndex == index)
        {
            return;
        }

        if (_listBannerTexture.Count <= 1)
        {
            return;
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
        _autoScrollTimer = 0;

        // バナー画像インデックスを設定
        var nextTextureIndex = index;
        // Wraps around both ends. With three textures, NextPage from index 2 passes 3, which
        // becomes 0; PrevPage from index 0 passes -1, which becomes 2.
        if (_listBannerTexture.Count <= index)
        {
            nextTextureIndex = 0;
        }
        else if (index < 0)
        {
            nextTextureIndex = _listBannerTexture.Count - 1;
        }


        // オブジェクトの位置を移動
        UITexture tBannerObj = (_currentBannerObj == _bannerObj_1) ? _bannerObj_2 : _bannerObj_1;
        var pos = _currentBannerObj.transform.localPosition;
        // The direction comes from the unwrapped index. Going from the last page to the first (2
        // to 3) still places the new banner at +830, on the right.
        if (_currentTextureIndex > index)
        {
            pos.x -= _widthContentSize;
        }
        else
        {
            pos.x += _widthContentSize;
        }

        //反対の写真を配置
        tBannerObj.transform.localPosition = pos;
        tBannerObj.mainTexture = _listBannerTexture[nextTextureIndex];
        // _isAnimation stays true until UICenterOnChild fires onFinished, which Init routed to
        // _OnFinishedCenterChild.
        _uiCenterOnChild.CenterOn(tBannerObj.transform);
        _isAnimation = true;

        _currentTextureIndex = nextTextureIndex;
        _currentBannerObj = tBannerObj;
        UpdateDialogTitle(nextTextureIndex);
        UpdateIndicator(_currentTextureIndex);
    }

    void UpdateDialogTitle(int index)
    {
       if(_dialog != null && _bannerTitleList != null)
        {
            _dialog.SetTitleLabel(_bannerTitleList[index]);
        }
    }

    /// <summary>
    /// With a single banner the indicator list stays empty, so nothing is set.
    /// </summary>
    void UpdateIndicator(int index)
    {
        if (_indicatorList.Count > 1)
        {
            _indicatorList[index].value = true;
        }
    }
}
}
