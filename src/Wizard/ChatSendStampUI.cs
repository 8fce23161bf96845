/*
 * Shows a stamp picker that opens and closes with an animation and reports the id of a tapped
 * stamp. The list is virtual: the wrap content recycles eight texture objects, cloned from a
 * template, for any number of stamp ids. Each object is filled only while the picker is open.
 * Opening plays a sound, resets the scroll and notifies the open callback; closing, by the button
 * or by CloseStampList, notifies the close callback.
 */
using System;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
  public class ChatSendStampUI : MonoBehaviour
  {
    /// <summary>
    /// This is the number of pooled stamp objects, not the number of stamps.
    /// </summary>
    private const int SCROLL_OBJECT_NUM = 8;

    [SerializeField] private UIButton _buttonShowStampList = null;
    [SerializeField] private ChatOpenCloseAnimation _uiOpenCloseAnimation = null;
    [SerializeField] private UITexture _stampObjOrigin = null;
    
    [SerializeField] protected UIScrollView _scrollView = null;
    [SerializeField] private UIWrapMuchContent _wrapContent = null;
    [SerializeField] private WrapContentsScrollBarSizeByDirection _wrapContentsScrollBarSize = null;

    private List<UITexture> _listStampUITexture = new List<UITexture>(SCROLL_OBJECT_NUM);
    private Action<ChatOpenCloseAnimation> _onCloseStampListUI = null;
    private Action<int> _OnClickStamp = null;

    public bool IsOpen => _uiOpenCloseAnimation.IsOpen;
    
    private List<int> _stampList = null;
    
    public void Init(Action<int> onClickStamp, Action<ChatOpenCloseAnimation> onOpenStampListUI, Action<ChatOpenCloseAnimation> onCloseStampListUI, List<int> stampList)
    {
      _stampList = stampList;
      _onCloseStampListUI = onCloseStampListUI;
      _OnClickStamp = onClickStamp;
      
      _uiOpenCloseAnimation.Init(false);
      
      _buttonShowStampList.onClick.Clear();
      _buttonShowStampList.onClick.Add(new EventDelegate(() =>
      {
        _uiOpenCloseAnimation.ToggleStateAndStartAnimation();

        if (_uiOpenCloseAnimation.IsOpen)
        {
          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
          ResetStampListScroll();
          onOpenStampListUI.Call(_uiOpenCloseAnimation);
        }
        else
        {
          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
          _onCloseStampListUI.Call(_uiOpenCloseAnimation);
        }
      }));
      
      CreateStampList();
    }
    
    public void CloseStampList(Action onAnimationEndCallBack = null)
    {
      if (!IsOpen)
      {
        return;
      }
      
      _uiOpenCloseAnimation.StartCloseAnimation(onAnimationEndCallBack);
      
      _onCloseStampListUI.Call(_uiOpenCloseAnimation);
    }

    private void Update()
    {
      // While the picker opens, the pooled textures are marked changed each frame so NGUI redraws
      // them; this needs all eight entries that SetupScrollView adds.
      if (_uiOpenCloseAnimation.State == ChatOpenCloseAnimation.eState.OPENING)
      {
        for (int i = 0; i < SCROLL_OBJECT_NUM; ++i)
        {
          _listStampUITexture[i].MarkAsChanged();
        }
      }
    }

    private void CreateStampList()
    {
      SetupScrollView();
    }

    private void SetupScrollView()
    {
      _listStampUITexture.Clear();
      for (int i = 0; i < SCROLL_OBJECT_NUM; i++)
      {
        var newObj = NGUITools.AddChild(_wrapContent.gameObject, _stampObjOrigin.gameObject);
        var stampTexture = newObj.GetComponent<UITexture>(); 
        _listStampUITexture.Add(stampTexture);
      }

      // The template is hidden so only the clones appear.
      _stampObjOrigin.gameObject.SetActive(false);
      _wrapContent.onInitializeItem = OnInitializeItem;
      _wrapContent.minIndex = 0;
      // The indices cover every stamp id; an empty list gives a maximum index of -1.
      _wrapContent.maxIndex = _stampList.Count - 1;

      ResetStampListScroll();
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
      // Items are not filled while the picker is closed; opening calls ResetStampListScroll, which
      // runs WrapContent again.
      if (!_uiOpenCloseAnimation.IsOpen)
      {
        return;
      }
      
      go.SetActive(true);
      int id = _stampList[realIndex];
      
      // The texture for this stamp id is loaded synchronously from its stamp path.
      var texture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(id.ToString(), ResourcesManager.AssetLoadPathType.Stamp, true), true, false) as Texture;
      go.GetComponent<UITexture>().mainTexture = texture;
      
      // Replacing the click handler makes a recycled object report the id it now shows.
      UIEventListener.Get(go).onClick = (GameObject g) =>
      {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        _OnClickStamp.Invoke(id);
      };
    }

    private void ResetStampListScroll()
    {
      // Sorts the items, resets the scroll position, wraps the content again, then updates the
      // scroll bar size.
      _wrapContent.SortBasedOnScrollMovement();
      _scrollView.ResetPosition();
      _wrapContent.WrapContent();
      _wrapContentsScrollBarSize.ContentUpdate();
    }
  }
}
