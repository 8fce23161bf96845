/*
 * Shows an item-acquisition history list in a recycled scroll view. Start builds ten pooled rows
 * and hooks the wrap callback. A caller assigns CurrentList, which toggles the empty label, and
 * then calls resetScrollWrap. The wrap content then asks InitScrollItem to fill each visible row
 * from the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData;

public class DialogRewardScroll : MonoBehaviour
{
    [SerializeField]
    private UIWrapContentWizard WrapContent;

    [SerializeField]
    private GameObject Item;

    [SerializeField]
    private UIScrollBarWrapContent ScrollBar;

    [SerializeField]
    private WrapContentsScrollBarSize WrapScrollbar;

    [SerializeField]
    private UIScrollView ScrollView;

    [SerializeField]
    private UILabel _emptyLabel;

    private const int SCROLL_ITEM_COUNT = 10;
    private const int HISTORY_ITEM_SPRITE_WIDTH = 800;

    private GameObject[] Items;
    
    private List<ItemAcquireHistory> _currentList;

    public List<ItemAcquireHistory> CurrentList
    {
        get { return _currentList; }
        set
        {
            _currentList = value;
            _emptyLabel.gameObject.SetActive(_currentList.Count == 0);
        }
    }

    public ResourceHandler Handler { get; set; }



    public void Start()
    {
        CreateSomeItems();
        WrapContent.onInitializeItem = InitScrollItem;
        ScrollBar.m_WrapContents = WrapContent;
    }

    public void resetScrollWrap()
    {
        // Real indices run from 0 down to -(Count-1), so a list of 5 gives minIndex -4;
        // CurrentList must be set before this call.
        WrapContent.minIndex = -(CurrentList.Count - 1);
        WrapContent.maxIndex = 0;
        ScrollView.ResetPosition();
        WrapContent.resetItems();
        WrapScrollbar.ContentUpdate();
        ScrollView.ResetPosition();
        ScrollBar.gameObject.SetActive(true);
        ScrollView.UpdateScrollbars();
    }

    /// <summary>
    /// realIndex is negated to get the list position, so realIndex -2 shows CurrentList[2];
    /// positions outside the list hide the row's content instead of filling it.
    /// </summary>
    private void InitScrollItem(GameObject obj, int wrapIndex, int realIndex)
    {
        var historyObj = obj.transform.GetChild(0).gameObject;

        if (-realIndex < 0 || -realIndex >= CurrentList.Count)
        {
            historyObj.SetActive(false);
            return;
        }

        historyObj.SetActive(true);

        //結果表示を若いIndexから表示させる。
        int index = -realIndex;

        // The final entry gets false for the second SetHistoryItem argument, and every other entry
        // gets true.
        SetHistoryItem(historyObj, CurrentList[index], (index == CurrentList.Count - 1));
    }

    private void SetHistoryItem(GameObject item, ItemAcquireHistory history, bool isLastItem)
    {
        // The row sprite's width is forced to a fixed 800 each time the row is refilled.
        item.GetComponent<UISprite>().width = HISTORY_ITEM_SPRITE_WIDTH;
        item.GetComponent<AchievementWindowBase>().SetHistoryItem(history, !isLastItem, Handler);
    }

    private void CreateSomeItems()
    {
        Items = new GameObject[SCROLL_ITEM_COUNT];

        // Each pooled row is an empty container holding one instance of the Item prefab as its
        // first child, which InitScrollItem reaches through GetChild(0).
        for (var i = 0; i < SCROLL_ITEM_COUNT; ++i)
        {
            GameObject listItem = new GameObject();
            Transform cachedTransform = listItem.transform;
            cachedTransform.parent = WrapContent.transform;
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localRotation = Quaternion.identity;
            cachedTransform.localScale = Vector3.one;
            listItem.layer = WrapContent.gameObject.layer;
            NGUITools.AddChild(listItem, Item).SetActive(true);
            listItem.SetActive(true);
            Items[i] = listItem;
        }
    }
}
