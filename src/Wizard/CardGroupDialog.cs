/*
 * Builds a paged card-list dialog: Init loads card objects for every card in the given groups,
 * splits the groups into pages of at most two rows of eight cards, and shows the first page. Card
 * objects live in a hidden pool and are moved into freshly built table rows each time a page is
 * shown, then returned to the pool when the page changes. Page turns come from the previous and
 * next buttons or a horizontal drag, and they are wired only when there is more than one page.
 * Also defines the group data holder, small view components, and a deck copy dialog whose option
 * toggles load and save their values.
 */
using System.Collections.Generic;
using System.Linq;
using static Cute.Toolbox;
using UnityEngine;
using System.Collections;
using Wizard.Dialog.Setting;

namespace Wizard {
  public class CardGroupDialog : MonoBehaviour {
    /// <summary>
    /// Table that receives the rows of the current page; its children are destroyed and rebuilt on
    /// every page change.
    /// </summary>
    [SerializeField] private UITable _itemTable;
    [SerializeField] private CardGroupDialogGroupNameItem _groupNameItemOriginal;
    [SerializeField] private CardGroupDialogCardGridItem _cardGridItemOriginal;
    [SerializeField] private UIWidget _groupPaddingItemOriginal;
    [SerializeField] private UIWidget _cardPaddingItemOriginal;
    /// <summary>
    /// Parent that holds every loaded card object while it is not on the visible page.
    /// </summary>
    [SerializeField] private GameObject _cardPool;

    [SerializeField] private GameObject _pageChangeButtonsRoot;
    [SerializeField] private UIButton _previousPageButton;
    [SerializeField] private UIButton _nextPageButton;
    [SerializeField] private UIEventListener _dragCollider;

    [SerializeField] private GameObject _paginationDotsRoot;
    [SerializeField] private PaginationDots _paginationDotsPrefab;

    [SerializeField] private GameObject _cardDetailRoot;

    private readonly Vector3 CARD_NEW_LABEL_POS = Vector3.down * 150f;

    /// <summary>
    /// A page holds ROW_NUM_MAX rows of COL_NUM_MAX cards, so at most 16 cards.
    /// </summary>
    const int ROW_NUM_MAX = 2;
    const int COL_NUM_MAX = 8;
    const float CARD_SCALE = 0.55f;
    const int FIRST_PAGE_NO = 1;

    /// <summary>
    /// Minimum horizontal drag value, in either direction, that turns a page.
    /// </summary>
    const float DRAG_THRESHOLD = 70f;

    /// <summary>
    /// One entry per page; each page holds the groups, or slices of groups, laid out on it. Filled
    /// by CreatePageInfo.
    /// </summary>
    private List<List<CardGroupDialogCardGroup>> _pageInfoList;

    /// <summary>
    /// Card objects in load order, reused across pages; filled once by CreateCardObjectCoroutine.
    /// </summary>
    private List<UIBase_CardManager.CardObjData> _cardObjectList;
    private CardDetailUI _cardDetailDialog;

    private PaginationDots _paginationDots;
    /// <summary>
    /// Asset paths taken over from ResourcesManager after loading, released in OnDestroy.
    /// </summary>
    private List<string> _unloadAssetList = new List<string>();

    /// <summary>
    /// When true, paging wraps from the last page to the first and back; when false, the end
    /// buttons are hidden and turns stop at the ends.
    /// </summary>
    private bool _isLoopPage;
    /// <summary>
    /// Set by a drag start and cleared once a drag turns a page, so one gesture turns at most one
    /// page.
    /// </summary>
    private bool _isDrag;
    private int _activePageNo = 1;

    /// <summary>
    /// Becomes true only after loading, page building and the first page are all done.
    /// </summary>
    public bool IsReady { get; private set; }

    private int PageNum => _pageInfoList.Count;

    /// <summary>
    /// Returns at once; callers should wait for IsReady before relying on the dialog.
    /// </summary>
    public void Init(List<CardGroupDialogCardGroup> groupList) {
      StartCoroutine(InitCoroutine(groupList));
    }

    /// <summary>
    /// Pages can only be shown once the card objects exist, so loading finishes first. Card clicks
    /// reach _cardDetailDialog only when clicked, and it is created right after loading.
    /// </summary>
    private IEnumerator InitCoroutine(List<CardGroupDialogCardGroup> groupList) {
      _pageChangeButtonsRoot.SetActive(false);

      // Flattens every group's cards into one list so all objects load in a single request.
      yield return StartCoroutine(CreateCardObjectCoroutine(groupList
        .SelectMany(x => x.CardInfoList).ToList()));

      CreatePageInfo(groupList);
      CreateCardDetailDialog();

      var existsMultiplePages = PageNum > 1;

      _pageChangeButtonsRoot.SetActive(existsMultiplePages);
      _dragCollider.gameObject.SetActive(existsMultiplePages);

      _paginationDotsRoot.SetActive(existsMultiplePages);

      // Listeners, drag handling and dots are set up only for more than one page; with a single
      // page _paginationDots stays null.
      if (existsMultiplePages) {
        UIEventListener.Get(_previousPageButton.gameObject).onClick = _ => PreviousPage();
        UIEventListener.Get(_nextPageButton.gameObject).onClick = _ => NextPage();
        _dragCollider.onDragStart = OnDragStart;
        _dragCollider.onDrag = OnDrag;

        _paginationDots = NGUITools.AddChild(_paginationDotsRoot, _paginationDotsPrefab.gameObject)
          .GetComponent<PaginationDots>();
        _paginationDots.Init(PageNum, 16, 26, 1);
      }

      SetActivePage(FIRST_PAGE_NO);

      IsReady = true;
    }

    private void OnDestroy() {
      ResourcesManager.RemoveAssetGroup(_unloadAssetList);
      _unloadAssetList.Clear();
    }

    /// <summary>
    /// Asks UIManager to load card objects for the first value of each tuple, then yields each
    /// frame until the load callback sets isCreated.
    /// </summary>
    private IEnumerator CreateCardObjectCoroutine(List<Tuple<int, int>> cardInfoList) {
      var isCreated = false;

      UIManager.GetInstance().CardLoadSelect(null,
        cardInfoList.Select(x => x.first).ToList(),
        gameObject.layer,
        true,
        () => {
          // Copies the loaded objects and clears UIManager's list, and likewise moves
          // ResourcesManager's asset paths into _unloadAssetList, so this dialog owns them from
          // here on.
          var src = UIManager.GetInstance().getCardList2DObjs();
          _cardObjectList = new List<UIBase_CardManager.CardObjData>(src);
          src.Clear();

          var dest = ResourcesManager.CardListAssetPathList;
          _unloadAssetList.AddRange(new List<string>(dest));
          dest.Clear();

          // Pairs the i-th loaded object with the i-th entry of cardInfoList, so it relies on the
          // objects coming back in request order.
          for (var i = 0; i < _cardObjectList.Count; ++i) {
            var cardObject = _cardObjectList[i].CardObj;
            var cardListTemplate = cardObject.GetComponent<CardListTemplate>();
            cardListTemplate.SetParentAndResetPos(_cardPool.transform);
            cardListTemplate.SetScale(CARD_SCALE);
            cardListTemplate.SetNewLabelPos(CARD_NEW_LABEL_POS);
            // Shows the tuple's second value on the card.
            cardListTemplate.SetNum(cardInfoList[i].second, 0);

            // Each card gets a click that opens the detail dialog, plus the same drag handlers as
            // the drag collider, so swiping across cards also turns pages.
            var collider = cardListTemplate.AddColliderToFrame(1f);
            collider.onClick = _ => _cardDetailDialog.OnPushCardDetailOn(cardObject);
            collider.onDragStart = OnDragStart;
            collider.onDrag = OnDrag;
          }

          isCreated = true;
        },
        false,
        CardMaster.CardMasterId.Default);

      while (!isCreated) {
        yield return null;
      }
    }

    /// <summary>
    /// Packs groups into pages of ROW_NUM_MAX rows. A group larger than the space left is split:
    /// the slice that fits is taken, skipNum records how far into the group it got, and --i
    /// revisits the same group on the next pass. For example, with 20 cards in group A and 3 in B,
    /// page 1 takes A's first 16 cards in 2 rows; page 2 takes A's last 4 in one row, then B's 3
    /// cards fill the second row.
    /// </summary>
    private void CreatePageInfo(List<CardGroupDialogCardGroup> groupList) {
      _pageInfoList = new List<List<CardGroupDialogCardGroup>>();

      var rowNumSum = 0;
      var skipNum = 0;
      var cardGroupList = new List<CardGroupDialogCardGroup>();
      for (var i = 0; i < groupList.Count; ++i) {
        var groupInfo = groupList[i];

        var remainderRowNum = ROW_NUM_MAX - rowNumSum;
        var cardNumInThisPage = remainderRowNum * COL_NUM_MAX;
        var cardNumInThisGroup = groupInfo.CardInfoList.Count;
        var remainderCardNum = cardNumInThisGroup - skipNum;

        var targetCardNum = Mathf.Min(cardNumInThisPage, remainderCardNum);

        var takeGroupInfo = new CardGroupDialogCardGroup(
          groupInfo.GroupName,
          groupInfo.CardInfoList.Skip(skipNum).Take(targetCardNum).ToList()
        );
        cardGroupList.Add(takeGroupInfo);
        skipNum += targetCardNum;

        // Rows used by this slice, rounded up: 16 cards give 2 and 4 give 1. An empty group gives
        // (0 - 1) / 8 + 1 = 1, because integer division truncates toward zero, so it still takes a
        // row.
        rowNumSum += (targetCardNum - 1) / COL_NUM_MAX + 1;

        if (skipNum == cardNumInThisGroup) {
          skipNum = 0;
        }
        else {
          --i;
        }

        // A page closes as soon as its rows are full; whatever is left forms the last page below.
        if (rowNumSum >= ROW_NUM_MAX) {
          _pageInfoList.Add(cardGroupList);
          cardGroupList = new List<CardGroupDialogCardGroup>();
          rowNumSum = 0;
        }
      }

      if (cardGroupList.Count > 0) {
        _pageInfoList.Add(cardGroupList);
      }
    }

    /// <summary>
    /// Rebuilds the whole table for pageNo, counted from 1. Each group gets a name row, groups
    /// after the first are preceded by a padding item, and cards go into grid rows of COL_NUM_MAX
    /// with a padding item between rows.
    /// </summary>
    private void SetActivePage(int pageNo) {
      _activePageNo = pageNo;
      _paginationDots?.SetActivePageNumber(pageNo);

      // With looping off, the previous button hides on page 1 and the next button on the last
      // page.
      if (!_isLoopPage) {
        _previousPageButton.gameObject.SetActive(pageNo != FIRST_PAGE_NO);
        _nextPageButton.gameObject.SetActive(pageNo != PageNum);
      }

      // Cards go back to the pool before the table's children are destroyed, so the shared card
      // objects survive the rebuild.
      ResetItemTable();
      var targetGroupList = _pageInfoList[pageNo - 1];

      var itemTableGameObject = _itemTable.gameObject;
      for (var groupNo = 0; groupNo < targetGroupList.Count; ++groupNo) {
        var groupInfo = targetGroupList[groupNo];

        if (groupNo != 0) {
          NGUITools.AddChild(itemTableGameObject, _groupPaddingItemOriginal.gameObject);
        }

        var groupNameGameObject = NGUITools.AddChild(itemTableGameObject, _groupNameItemOriginal.gameObject);
        var groupNameLabel = groupNameGameObject.GetComponent<CardGroupDialogGroupNameItem>().Label;
        groupNameLabel.text = groupInfo.GroupName;

        UIGrid gridOnCreatingCard = null;
        for (var i = 0; i < groupInfo.CardInfoList.Count; ++i) {
          // A new grid row starts every COL_NUM_MAX cards: with 10 cards, the first row holds
          // cards 0 to 7, then a padding item, then a second row holds cards 8 and 9.
          if (i % COL_NUM_MAX == 0) {
            if (i != 0) {
              NGUITools.AddChild(itemTableGameObject, _cardPaddingItemOriginal.gameObject);
            }

            var gridGameObject = NGUITools.AddChild(itemTableGameObject, _cardGridItemOriginal.gameObject);
            var gridItem = gridGameObject.GetComponent<CardGroupDialogCardGridItem>();
            gridOnCreatingCard = gridItem.Grid;
          }

          // Looks up the pooled object whose ids equals this card id, taking the first match.
          var cardObj = _cardObjectList.First(x => x.ids == groupInfo.CardInfoList[i].first);

          cardObj.CardObj.transform.parent = gridOnCreatingCard.transform;
          gridOnCreatingCard.Reposition();
        }
      }

      _itemTable.Reposition();
    }

    private void ResetItemTable() {
      foreach (var c in _cardObjectList) {
        c.CardObj.transform.parent = _cardPool.transform;
      }

      foreach (var child in _itemTable.GetChildList()) {
        Destroy(child.gameObject);
      }
    }

    /// <summary>
    /// Created once and kept hidden; card clicks call OnPushCardDetailOn on it.
    /// </summary>
    private void CreateCardDetailDialog() {
      _cardDetailDialog = DialogCreator.CreateCardDetailDialog(_cardDetailRoot, "Detail");
      _cardDetailDialog.IsShowFlavorTextButton = true;
      _cardDetailDialog.IsShowVoiceButton = true;
      _cardDetailDialog.IsShowEvolutionButton = true;
      _cardDetailDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the slide sound and steps back one page, wrapping to the last page only when looping
    /// is on.
    /// </summary>
    private void PreviousPage() {
      var isHeadPage = _activePageNo == FIRST_PAGE_NO;

      if (isHeadPage && !_isLoopPage) return;

      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
      SetActivePage(isHeadPage ? PageNum : _activePageNo - 1);
    }

    /// <summary>
    /// Plays the slide sound and steps forward one page, wrapping to page 1 only when looping is
    /// on.
    /// </summary>
    private void NextPage() {
      var isLastPage = _activePageNo == PageNum;

      if (isLastPage && !_isLoopPage) return;

      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
      SetActivePage(isLastPage ? FIRST_PAGE_NO : _activePageNo + 1);
    }

    private void OnDragStart(GameObject g) {
      _isDrag = true;
    }

    /// <summary>
    /// Only acts after a drag start. A positive vec.x goes to the previous page and a negative one
    /// to the next; values within DRAG_THRESHOLD either way do nothing.
    /// </summary>
    private void OnDrag(GameObject g, Vector2 vec) {
      if (!_isDrag) return;

      if (vec.x >= DRAG_THRESHOLD) {
        _isDrag = false;
        PreviousPage();
        return;
      }

      if (vec.x <= -DRAG_THRESHOLD) {
        _isDrag = false;
        NextPage();
      }
    }
  }
  
  /// <summary>
  /// Group name plus its cards as tuples: the first value is the card id used for loading and
  /// lookup, and the second is the value shown on the card.
  /// </summary>
  public class CardGroupDialogCardGroup {
    public string GroupName { get; }
    public List<Tuple<int, int>> CardInfoList { get; }

    public CardGroupDialogCardGroup(string groupName, List<Tuple<int, int>> cardInfoList) {
      GroupName = groupName;
      CardInfoList = cardInfoList;
    }
  }
  
  public class CardGroupDialogCardGridItem : MonoBehaviour {
    [SerializeField] private UIGrid _grid;
    
    public UIGrid Grid => _grid;
  }
  
  public class CardGroupDialogGroupNameItem : MonoBehaviour {
    [SerializeField] private UILabel _label;
    
    public UILabel Label => _label;
  }
  
  public class CardSelectDialogObject : MonoBehaviour {

    [SerializeField] private GameObject _cardObjectRoot;
    public GameObject CardObjectRoot => _cardObjectRoot;

    [SerializeField] private UILabel _possessionNumLabel;
    public UILabel PossessionNumLabel => _possessionNumLabel;

    [SerializeField] private UIButton _decisionButton;
    public UIButton DecisionButton => _decisionButton;
  }
  
  public class DeckCopyDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel _textLabel;

	[SerializeField]
	private ItemToggle _sleeveAndLeaderSkinRootItemToggle;

	[SerializeField]
	private ItemToggle _subClassOptionRootItemToggle;

	[SerializeField]
	private ItemToggle _foilPreferredItemToggle;

	[SerializeField]
	private ItemToggle _prizePreferredItemToggle;

	[SerializeField]
	private ClassInfoParts _selectClassInfo;

	[SerializeField]
	private CenteringUIWidget _centeringUIWidget;

	[SerializeField]
	private FlexibleGrid _flexibleGrid;

	/// <summary>
	/// Each toggle is optional. Those present load their current value and write it back on every
	/// change: the first two to PlayerPrefs, the last two through DeckCardEditUI config updates.
	/// </summary>
	private void Start()
	{
		if (_sleeveAndLeaderSkinRootItemToggle != null)
		{
			_sleeveAndLeaderSkinRootItemToggle.SetTitleLabel(Data.SystemText.Get("Card_0181"));
			_sleeveAndLeaderSkinRootItemToggle.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_COPY_SLEEVE_AND_SKIN), true);
			_sleeveAndLeaderSkinRootItemToggle.AddChangeCallback(delegate
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_COPY_SLEEVE_AND_SKIN, _sleeveAndLeaderSkinRootItemToggle.GetValue());
			});
		}
		if (_subClassOptionRootItemToggle != null)
		{
			_subClassOptionRootItemToggle.SetTitleLabel(Data.SystemText.Get("Card_0281"));
			_subClassOptionRootItemToggle.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_COPY_SUBCLASS_CARDS), true);
			_subClassOptionRootItemToggle.AddChangeCallback(delegate
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_COPY_SUBCLASS_CARDS, _subClassOptionRootItemToggle.GetValue());
			});
		}
		if (_foilPreferredItemToggle != null)
		{
			_foilPreferredItemToggle.SetValue(Data.Load.data._userConfig.IsFoilPreferred, true);
			_foilPreferredItemToggle.AddChangeCallback(delegate
			{
				DeckCardEdit.DeckCardEditUI.SendConfigUpdateFoilPreferred(_foilPreferredItemToggle.GetValue());
			});
		}
		if (_prizePreferredItemToggle != null)
		{
			_prizePreferredItemToggle.SetValue(Data.Load.data._userConfig.IsPrizePreferred, true);
			_prizePreferredItemToggle.AddChangeCallback(delegate
			{
				DeckCardEdit.DeckCardEditUI.SendConfigUpdatePrizePreferred(_prizePreferredItemToggle.GetValue());
			});
		}
	}

	private void SetText(string text)
	{
		_textLabel.text = text;
	}

	/// <summary>
	/// Runs only when all three widgets are assigned; it repositions now and again next frame so
	/// the layout settles after the class info changes.
	/// </summary>
	private void SetClassesIconAndName(DeckData scrDeck)
	{
		if (!(_selectClassInfo == null) && !(_flexibleGrid == null) && !(_centeringUIWidget == null))
		{
			int skinId = scrDeck.GetSkinId(false);
			_selectClassInfo.InitBySkinId(skinId);
			_selectClassInfo.SetSubClass((CardBasePrm.ClanType)scrDeck.GetDeckSubClassID());
			_flexibleGrid.Reposition();
			_centeringUIWidget.Reposition();
			StartCoroutine(_flexibleGrid.RepositionNextFrame());
		}
	}

	/// <summary>
	/// Shared setup for the three factories: wraps the instantiated parts in a close dialog with a
	/// blue button and a cancel button, and puts the deck name in the body text.
	/// </summary>
	private static DialogBase CreateDialog(DeckCopyDialog dialogParts, DeckData srcDeck)
	{
		SystemText systemText = Data.SystemText;
		DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
		dialogParts.SetText(systemText.Get("Card_0112", srcDeck.GetDeckName()));
		dialogBase.SetTitleLabel(systemText.Get("Card_0121"));
		dialogBase.SetObj(dialogParts.gameObject);
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(systemText.Get("Card_0122"), null, null);
		return dialogBase;
	}

	public static DialogBase CreateDeckCopyDialog(DeckCopyDialog deckCopyDialogPrefab, DeckData srcDeck)
	{
		DeckCopyDialog copyDialog = Object.Instantiate(deckCopyDialogPrefab.gameObject).GetComponent<DeckCopyDialog>();
		return CreateDialog(copyDialog, srcDeck);
	}

	public static DialogBase CreateDeckCopyDialogForMyRotation(DeckCopyDialog deckCopyDialogPrefab, DeckData srcDeck)
	{
		DeckCopyDialog copyDialog = Object.Instantiate(deckCopyDialogPrefab.gameObject).GetComponent<DeckCopyDialog>();
		DialogBase result = CreateDialog(copyDialog, srcDeck);
		// Replaces the body text set by CreateDialog with the rotation wording.
		copyDialog.SetText(Data.SystemText.Get("MyRotation_ID_06", srcDeck.GetDeckName()));
		return result;
	}

	public static DialogBase CreateDeckCopyDialogUseSubClass(DeckCopyDialog useSubClassDeckCopyDialogPrefab, DeckData srcDeck)
	{
		DeckCopyDialog copyDialog = Object.Instantiate(useSubClassDeckCopyDialogPrefab.gameObject).GetComponent<DeckCopyDialog>();
		DialogBase result = CreateDialog(copyDialog, srcDeck);
		// The sub-class variant also fills in the class icons and uses the medium dialog size.
		copyDialog.SetClassesIconAndName(srcDeck);
		result.SetSize(DialogBase.Size.M);
		return result;
	}
}
}
