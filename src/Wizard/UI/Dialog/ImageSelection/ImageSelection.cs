/*
 * A paged image picker built on NGUI. Callers add items with AddItem, which groups them by
 * category into pages of at most _mainItemMaxNumPerPage. Open then shows the page at
 * _displayPageNo. Two PageDisplayFrame panels take turns as the incoming and outgoing page:
 * ChangeDisplayPage swaps them, slides and fades them, and waits for the target page's textures.
 * Each Page loads its thumbnail paths through one static load queue, and pages far from the
 * displayed one are unloaded. Pages turn by drag, tap or held button, and selection is single or
 * toggled multiple; Create must run before any other public call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.UI.Dialog.ImageSelection
{
	/// <summary>
	/// _pageList starts empty, and AddDummyPage in Create puts one empty page in it, so index 0 and
	/// page wrapping work before any item is added.
	/// </summary>
	public class ImageSelection : MonoBehaviour
	{
		// 読み込んでおくページ数（前後の合計）
		[SerializeField]
		private int _loadPageNumInAdvance = 3;

		// 読み込んでおくページの最大数
		[SerializeField]
		private int _loadPageMaxNum = 15;

		// 一つの画面に表示する要素の数
		[SerializeField]
		private int _mainItemMaxNumPerPage = 8;

		// パーツ
		[SerializeField]
		private GameObject _partsBaseUI;
		/// <summary>
		/// Cloned once per frame to become the panel that holds one page's items.
		/// </summary>
		[SerializeField]
		private GameObject _partsPageGrid;
		/// <summary>
		/// Cloned _mainItemMaxNumPerPage times into each of the two frames.
		/// </summary>
		[SerializeField]
		private GameObject _partsMainItem;

		// 複数選択可かどうか
		[SerializeField]
		private SelectType _selectType;
		/// <summary>
		/// Only read by UpdateSelectMarkFormMultiSelect, so it has effect only in MULTI mode.
		/// </summary>
		[SerializeField]
		private bool _isNotSelectItemToGrey;	// 選択していないアイテムをグレーにするか

		// 表示するUI本体
		private ImageSelectionBaseUI _baseUI;

		// ページ表示に使う、PanelをもったGameObject
		private PageDisplayFrame[] _pageDisplayFrameList;

		// 表示中、遷移用に一つ前に表示していたPanelのインスタンス。（遷移不要状態では常にMainがnon nullの想定）
		// MainとSubは入れ替わるため、PageDisplayFrameListから取得せずに保持。
		private PageDisplayFrame _pageDisplayFrame_Main;
		/// <summary>
		/// After each swap, Sub holds the page being turned away and is the frame that disappears.
		/// </summary>
		private PageDisplayFrame _pageDisplayFrame_Sub;

		// 読み込んでいなくてデータのNULLなページに必要な、ガワのみのページ生成を明示するためのdummyページ
		private Page _dummyPage;

		// いま(遷移中は、いま遷移しようとしている)表示しているページについて
		private int _displayPageNo;

		// いま選択されている項目
		private PageItem _selectedPageItem;

		// ページ遷移中のフラグ
		private bool _isChangingDisplayPage;
		/// <summary>
		/// Set by InterruptChangeDisplayPage only while a transition runs; the running
		/// ChangeDisplayPage clears it together with _isChangingDisplayPage, which is what Reset
		/// waits for.
		/// </summary>
		private bool _isInterruptChangeDisplayPage;

		// 入力待ち判定用
		private bool _isChangedPrevPageOnDrag;
		/// <summary>
		/// The drag flags allow one page turn per direction per drag; OnDragStart clears them.
		/// </summary>
		private bool _isChangedNextPageOnDrag;
		private bool _isChangedPrevPageOnPressBtn;
		/// <summary>
		/// The "changed on button" flags stop a release from turning a page again after a
		/// hold-repeat already did, or while the other button is also held.
		/// </summary>
		private bool _isChangedNextPageOnPressBtn;
		private bool _isPressingPrevPageBtn;
		private bool _isPressingNextPageBtn;
		/// <summary>
		/// Hold timers, advanced in Update and compared against _baseUI._pressTimeForChangePage.
		/// </summary>
		private float _timePressingPrevPageBtn;
		private float _timePressingNextPageBtn;

		/// <summary>
		/// Optional; when set, its button1 is greyed in MULTI mode while nothing is selected.
		/// </summary>
		private DialogBase _dialog;

		// リセット中か
		public bool IsDuringReset { get; private set; }
		
		/// <summary>
		/// The templates stay inactive, so each clone is switched on with SetActive(true) after it
		/// is made.
		/// </summary>
		private void Awake()
		{
			// パーツは複製元なので非表示にしておく。
			_partsPageGrid.SetActive(false);
			_partsMainItem.SetActive(false);
		}

		// 生成
		public void Create(int allPanelDepthAddValue = 0, DialogBase dialog = null)
		{
			// Builds the UI from the templates. The order matters: the frames are made before the
			// depth shift below, and each frame stores its default depth as panel.depth plus
			// allPanelDepthAddValue. That stored value then matches the shifted depth that Appear
			// and Disappear set again later.
			_dialog = dialog;
			// UI拵える
			_baseUI = NGUITools.AddChild(gameObject, _partsBaseUI).GetComponent<ImageSelectionBaseUI>();
			_baseUI.gameObject.SetActive(true);
			_baseUI.transform.localPosition = _partsBaseUI.transform.localPosition;

			// コールバックをつけとく
			_baseUI.SetPanelCallback(OnDragStart, OnDrag);
			_baseUI.SetPrevPageBtnCallback(OnPressToPrevBtn);
			_baseUI.SetNextPageBtnCallback(OnPressToNextBtn);

			// UIのパネルにオブジェクトを拵える
			_pageDisplayFrameList = new PageDisplayFrame[2];
			// Both frames start at the template grid's position, which PageDisplayFrame records as
			// the resting position its tweens return to.
			Vector3 defaultLocalPos = _partsPageGrid.transform.localPosition;
			for (int i = 0; i < _pageDisplayFrameList.Length; ++i)
			{
				// 表示用フレーム拵える
				GameObject frameObj = _baseUI.AddChildToPanel(_partsPageGrid);
				frameObj.SetActive(true);
				frameObj.name = "Frame" + i.ToString() + "(Clone)";
				frameObj.transform.localPosition = defaultLocalPos;
				_pageDisplayFrameList[i] = new PageDisplayFrame(
					frameObj,
					_partsMainItem,
					_mainItemMaxNumPerPage,
					allPanelDepthAddValue,
					OnClickPageItem,
					OnDragStart,
					OnDrag,
					OnPressPageItem);
			}

			// 最初はListの0, 1でmain, subと決め打つか。
			_pageDisplayFrame_Main = _pageDisplayFrameList[0];
			_pageDisplayFrame_Sub = _pageDisplayFrameList[1];

			// ページ追加前にダミーページいれつつ、初期化させとく
			AddDummyPage();

			// パネルの深度をずらす
			if (allPanelDepthAddValue > 0)
			{
				// The inactive flag (true) makes the shift also reach panels under objects that
				// are still inactive.
				UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>(true);
				foreach (UIPanel panel in panels)
				{
					panel.depth += allPanelDepthAddValue;
				}
			}
		}

		// 選択されている項目のキー一覧
		public List<string> GetSelectedList()
		{
			// Keys come out in page order, then item order within a page, and only for items whose
			// IsSelected is true. That flag is the MULTI-mode state; SINGLE mode tracks
			// _selectedPageItem instead.
			List<string> keyList = new List<string>();
			foreach (Page page in _pageList)
			{
				foreach (PageItem item in page.PageItemList)
				{
					if (item.IsSelected)
					{
						keyList.Add(item._key);
					}
				}
			}
			return keyList;
		}

		// 全選択、全解除
		public void SelectAll()
		{
			SetSelectAll(true);
		}
		public void SelectCancelAll()
		{
			SetSelectAll(false);
		}
		/// <summary>
		/// Sets the flag on every item, selectable or not, and then redraws the marks. In SINGLE
		/// mode the marks come from _selectedPageItem, so this flag has no visible effect there.
		/// </summary>
		public void SetSelectAll(bool isSelect)
		{
			foreach (Page page in _pageList)
			{
				foreach (PageItem item in page.PageItemList)
				{
					item.IsSelected = isSelect;
				}
			}
			UpdateSelectMark();
		}
		
		// 遷移する、遷移済みに呼び出せる等の前提条件付きで状態を初期化する
		public IEnumerator Reset()
		{
			// Must be run as a coroutine. IsDuringReset stays true from here until the dummy page
			// is back in place.
			IsDuringReset = true;

			// パネル移動中のときは、移動終わるまでまつ。
			InterruptChangeDisplayPage();
			// The flag is only set when a transition is running; the loop ends once that coroutine
			// exits and clears the flag.
			while (_isInterruptChangeDisplayPage)
			{
				yield return null;
			}

			// UI上今は無いようにしてから開始。

			// ひとまずUIの要素をとる
			for (int i = 0; i < _pageDisplayFrameList.Length; ++i)
			{
				// Clears both frames first, so no slot still refers to a PageItem that is about to
				// be dropped.
				_pageDisplayFrameList[i].DetachPage();
			}

			// ページの要素を全てunload。アンロードに失敗しても気にしないとする
			UnloadAll();
			// Yields one frame for each page not yet in the UNLOADED state before the lists are
			// cleared.
			for (int i = 0; i < _pageList.Count; ++i)
			{
				if (_pageList[i].IsUnloaded() == false)
				{
					yield return null;
				}
			}

			// ここまでいったらUI要素ぜんぶなくし、情報も消してリスタート
			_dummyPage = null;
			_pageList.Clear();
			_categoryInfoList.Clear();
			_displayPageNo = 0;

			AddDummyPage();

			IsDuringReset = false;
		}
		
		// ページに全て含まれている情報の、全てのunload
		private void UnloadAll()
		{
			// Also used from OnDestroy. Depending on each page's state this unloads it, marks it
			// to cancel, or removes it from the queue.
			for (int i = 0; i < _pageList.Count; ++i)
			{
				_pageList[i].Unload();
			}
		}

		// 要素を足す
		public void AddItem(string key, string category, bool isSelectable, IsNewItemDelegate isNewItemMethod, string loadTexPath, string fetchTexPath, bool isDisplaySprite, string name, string[] texts, Action onDisplay, Action onClick = null, Action<GameObject> onPress = null)
		{
			// ダミーページを外しとく
			RemoveDummyPage();

			// インスタンスつけて色々記録
			PageItem item = new PageItem(key, isSelectable, isNewItemMethod, loadTexPath, fetchTexPath, isDisplaySprite, name, texts, onDisplay, onClick, onPress);

			// カテゴリ情報を探す
			int index = _categoryInfoList.FindIndex(info => (info._category == category));
			// A new category gets its first page at the end of _pageList. Later pages for it are
			// inserted right after its current last page, so one category's pages stay together
			// even when items of different categories arrive mixed. Example with 8 per page: the
			// 9th item of a category finds LastPageItemNum at 8, adds a page after the first one,
			// and goes in as item 1 of that page.
			CategoryInfo categoryInfo = null;
			if (0 <= index)
			{
				categoryInfo = _categoryInfoList[index];
			}
			else
			{
				categoryInfo = new CategoryInfo(category);
				_categoryInfoList.Add(categoryInfo);
				AddCategoryPage(categoryInfo);
			}

			// For a category created just above, LastPageItemNum is 0, so no second page is added.
			if (_mainItemMaxNumPerPage <= categoryInfo.LastPageItemNum)
			{
				AddCategoryPage(categoryInfo);
			}
			categoryInfo.LastPage.AddItem(item);
			categoryInfo.LastPageItemNum += 1;
		}

		// ダミーページの追加と削除
		private void AddDummyPage()
		{
			// The dummy page has no category and no items. It is only kept until the first AddItem
			// removes it.
			_dummyPage = new Page();
			_pageList.Add(_dummyPage);
		}
		private void RemoveDummyPage()
		{
			// The null check makes this a no-op for every AddItem after the first one.
			if (_dummyPage != null)
			{
				_pageList.Remove(_dummyPage);
				_dummyPage = null;
			}
		}

		// カテゴリのページ追加
		private void AddCategoryPage(CategoryInfo categoryInfo)
		{
			Page newPage = new Page(categoryInfo._category);
			if (categoryInfo.LastPage == null)
			{
				_pageList.Add(newPage);
			}
			else
			{
				// IndexOf finds the category's last page by reference; the new page goes right
				// after it, ahead of any later category.
				_pageList.Insert(_pageList.IndexOf(categoryInfo.LastPage) + 1, newPage);
			}
			categoryInfo.LastPage = newPage;
			categoryInfo.LastPageItemNum = 0;
		}

		// 開く
		public void Open()
		{
			
			// Clears all transition and input state, so no press or drag left over from a previous
			// opening carries over.
			_isChangingDisplayPage = false;
			_isInterruptChangeDisplayPage = false;
			_isChangedPrevPageOnDrag = false;
			_isChangedNextPageOnDrag = false;
			_isChangedPrevPageOnPressBtn = false;
			_isChangedNextPageOnPressBtn = false;
			_isPressingPrevPageBtn = false;
			_isPressingNextPageBtn = false;
			_timePressingPrevPageBtn = 0.0f;
			_timePressingNextPageBtn = 0.0f;
			
			// With a single page both buttons are hidden, and OnDrag also ignores drags then.
			_baseUI.SetActivePrevPageBtn(!IsOnlyOnePage());
			_baseUI.SetActiveNextPageBtn(!IsOnlyOnePage());

			// Newマークをすべて更新する。
			UpdateIsNewItem();
			
			// Runs the first display with no animation: isAnimate is false, so both tweens get
			// zero duration. It runs on the UIManager instance, not on this MonoBehaviour.
			UIManager.GetInstance().StartCoroutine(ChangeDisplayPage(false));
		}

		// ページ遷移中だったら中止する
		public void Close()
		{
			InterruptChangeDisplayPage();
		}

		// 表示するページ番号を設定する
		public void SetDisplayPage(int pageNo)
		{
			// Takes the index as given, with no wrapping; it must be a valid index before Open or
			// LoadDisplayPage uses it.
			_displayPageNo = pageNo;
		}
		/// <summary>
		/// Loads the displayed page first in the queue, then half of _loadPageNumInAdvance on each
		/// side, wrapping at the ends. With the default 3, 3/2 = 1, so pages n-1 and n+1 are also
		/// queued; with 5 pages and n = 0 those are pages 4 and 1.
		/// </summary>
		public void LoadDisplayPage()
		{
			// 表示ページと前後のページを読み込む
			_pageList[_displayPageNo].Load(true);
			for (int i = 1; i <= (_loadPageNumInAdvance / 2); ++i)
			{
				_pageList[GetNormalizedPageNo(_displayPageNo + i)].Load(false);
				_pageList[GetNormalizedPageNo(_displayPageNo - i)].Load(false);
			}

			// Counts pages that are WAITING, LOADING or LOADED; CANCELING pages are not counted.
			// Only when the count goes over _loadPageMaxNum (15 by default) are pages trimmed,
			// keeping n and 15/2 = 7 pages on each side.
			int loadedPageNum = 0;
			for (int i = 0; i < _pageList.Count; ++i)
			{
				Page page = _pageList[i];
				if (page.IsLoaded() || page.IsLoading())
				{ 
					loadedPageNum++;
				}
			}
			if (_loadPageMaxNum < loadedPageNum)
			{
				UnloadAllPageExceptBasePage(_displayPageNo, _loadPageMaxNum / 2);
			}
		}

		// 表示ページの周辺以外のページをアンロードする
		public void UnloadAllPageExceptDisplayPage()
		{
			UnloadAllPageExceptBasePage(_displayPageNo, _loadPageNumInAdvance / 2);
		}

		// 基準のページと前後aroundOffset分のページを残して、その他をすべてアンロードする
		private void UnloadAllPageExceptBasePage(int basePageNo, int aroundOffset)
		{
			// Marks the pages to keep, then unloads all the others. Offsets wrap through
			// GetNormalizedPageNo, so with 20 pages, base 0 and offset 7, the kept pages are 0 to
			// 7 and 13 to 19.
			bool[] lastLoadFlag = new bool[_pageList.Count];
			lastLoadFlag[basePageNo] = true;
			for (int i = 1; i <= aroundOffset; ++i)
			{
				lastLoadFlag[GetNormalizedPageNo(basePageNo - i)] = true;
				lastLoadFlag[GetNormalizedPageNo(basePageNo + i)] = true;
			}

			for (int i = 0; i < _pageList.Count; ++i)
			{
				if (lastLoadFlag[i] == false)
				{
					_pageList[i].Unload();
				}
			}
		}
		
		// 一つ前/後のページに遷移する
		private void ToPrevPage(bool isPlaySe = false)
		{
			// Moves the index before the coroutine starts, so the coroutine, and any transition
			// already running, reads the new target.
			_displayPageNo = GetNormalizedPageNo(--_displayPageNo);
			UIManager.GetInstance().StartCoroutine(ChangeDisplayPage(true, false, isPlaySe));
		}
		private void ToNextPage(bool isPlaySe = false)
		{
			_displayPageNo = GetNormalizedPageNo(++_displayPageNo);
			UIManager.GetInstance().StartCoroutine(ChangeDisplayPage(true, true, isPlaySe));
		}
		private IEnumerator ChangeDisplayPage(bool isAnimate, bool isToNext = false, bool isPlaySe = false)
		{
			// Labels, the indicator and loading are updated even when a transition is already
			// running. That transition then picks up the new _displayPageNo in its wait loop,
			// because it reads the field each frame.
			_baseUI.SetCategoryLabel(_pageList[_displayPageNo]._category);
			_baseUI.SetPageLabel((_displayPageNo + 1).ToString() + " / " + _pageList.Count.ToString());
			_baseUI.UpdatePageIndicator(_displayPageNo + 1, _pageList.Count);
			
			// ロードだけは走らせちゃう
			LoadDisplayPage();
			
			//==============================
			// 以降の処理は画面に表示できるもののみ意味がある
			//------------------------------

			// すでに遷移中なら抜ける
			if (_isChangingDisplayPage)
			{
				yield break;
			}
			// The guard lets only one coroutine animate the frames at a time; the others stop
			// after updating labels and loading.
			_isChangingDisplayPage = true;

			UIManager.GetInstance().createInSceneCenterLoading(false, true);

			// 見易いように正面と背面をひっくり返す
			SwapPageDisplayFrame();

			// 見切れているSub側は捲ってから非表示にする
			float dist = _baseUI._pageDisappearMovingDist;
			float duration = _baseUI._pageDisappearTime;
			_pageDisplayFrame_Sub.Disappear((isToNext ? -dist : dist), (isAnimate ? duration : 0.0f), (isAnimate ? duration : 0.0f));
			
			// 画像がロードできるまで待つ
			while (_pageList[_displayPageNo].IsLoaded() == false)
			{
				// フラグ立てたら表示途中でも中止して、ロードも抜ける
				if (_isInterruptChangeDisplayPage)
				{
					UIManager.GetInstance().closeInSceneCenterLoading(true, false);
					_isChangingDisplayPage = false;
					_isInterruptChangeDisplayPage = false;
					yield break;
				}

				yield return null;
			}

			// Main側の表示を更新し、捲って表示する
			_pageDisplayFrame_Main.AttachPage(_pageList[_displayPageNo]);
			UpdateSelectMark();	// ページめくったらselectMarkをそれに合わせて更新しとく
			dist = _baseUI._pageAppearMovingDist;
			duration = _baseUI._pageAppearTime;
			_pageDisplayFrame_Main.Appear((isToNext ? dist : -dist), (isAnimate ? duration : 0.0f), (isAnimate ? duration : 0.0f));

			if (isPlaySe == true)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
			}

			UIManager.GetInstance().closeInSceneCenterLoading(true, false);

			// Both flags are cleared together at the end, which releases the wait loop in Reset.
			_isChangingDisplayPage = false;
			_isInterruptChangeDisplayPage = false;
		}
		
		// ページ遷移中だったら中止する
		private void InterruptChangeDisplayPage()
		{
			// Does nothing when no transition runs, so Close and Reset can call it at any time.
			if (_isChangingDisplayPage)
			{
				_isInterruptChangeDisplayPage = true;
			}
		}
		
		// FrameのMainにしてるのとSubを入れ替とく
		private void SwapPageDisplayFrame()
		{
			PageDisplayFrame temp = _pageDisplayFrame_Main;
			_pageDisplayFrame_Main = _pageDisplayFrame_Sub;
			_pageDisplayFrame_Sub = temp;
		}

		//==============================
		// 項目関連
		//------------------------------
		// 項目クリック時
		private void OnClickPageItem(PageItem pageItem, PageDisplayFrame frame)
		{
			// 選択不可、フレーム非表示の場合は検知しない
			if (pageItem == null || pageItem._isSelectable == false || frame.IsDisplay() == false)
			{
				return;
			}

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON, false);
			ChangeSelectItem(pageItem);
			// The item's own callback runs after the selection has changed.
			pageItem.OnClick?.Invoke();
		}
		private void OnPressPageItem(PageItem pageItem, PageDisplayFrame frame, GameObject pressItem)
		{
			// Uses the same filters as a click, but with no sound and no change to the selection.
			if (pageItem == null || pageItem._isSelectable == false || frame.IsDisplay() == false)
			{
				return;
			}

			pageItem.OnPress?.Invoke(pressItem);
		}
		
		//==============================
		// 外枠UI関連
		//------------------------------
		// ページ送りのドラッグ関連
		private void OnDragStart(GameObject g)
		{
			_isChangedPrevPageOnDrag = false;
			_isChangedNextPageOnDrag = false;
		}
		private void OnDrag(GameObject g, Vector2 delta)
		{
			// Drags are ignored with a single page and while either page button is held.
			if (IsOnlyOnePage() == true)
			{
				return;
			}

			if (_isPressingPrevPageBtn == true || _isPressingNextPageBtn == true)
			{
				return;
			}

			// The delta of each drag event is compared against the threshold. The first event past
			// it turns the page and sets the flag for that direction, so later events in the same
			// drag do not turn again. Going the other way clears the flag, which allows one turn
			// back.
			if (delta.x >= _baseUI._dragDistForChangePage)
			{
				if (_isChangedPrevPageOnDrag == false)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
					ToPrevPage();
					_isChangedPrevPageOnDrag = true;
					_isChangedNextPageOnDrag = false;
				}
			}
			else if (delta.x <= -_baseUI._dragDistForChangePage)
			{
				if (_isChangedNextPageOnDrag == false)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
					ToNextPage();
					_isChangedPrevPageOnDrag = false;
					_isChangedNextPageOnDrag = true;
				}
			}
		}

		// ページ送りのボタン関連
		private void OnPressToPrevBtn(GameObject g, bool state)
		{
			// Pressing plays the sound right away. If the other button is already held, the flag
			// is set so this release will not turn the page.
			_isPressingPrevPageBtn = state;
			if (state == true)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
				_isChangedPrevPageOnPressBtn = _isPressingNextPageBtn;
				_timePressingPrevPageBtn = 0.0f;
			}
			else
			{
				// A plain tap turns one page on release. The turn is skipped if a hold-repeat in
				// Update already turned the page, or if the other button is still down.
				if ((_isChangedPrevPageOnPressBtn == false) && (_isPressingNextPageBtn == false))
				{
					ToPrevPage();
				}
				_isChangedPrevPageOnPressBtn = false;
			}
		}
		private void OnPressToNextBtn(GameObject g, bool state)
		{
			_isPressingNextPageBtn = state;
			if (state == true)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
				// Mirrors OnPressToPrevBtn for the next direction.
				_isChangedNextPageOnPressBtn = _isPressingPrevPageBtn;
				_timePressingNextPageBtn = 0.0f;
			}
			else
			{
				if ((_isChangedNextPageOnPressBtn == false) && (_isPressingPrevPageBtn == false))
				{
					ToNextPage();
				}
				_isChangedNextPageOnPressBtn = false;
			}
		}

		// 押しっぱなしに対応
		private void Update()
		{
			// XOR: timers run only while exactly one button is held; both or neither resets them.
			// Example with a 0.5 s threshold: holding Next for 1.2 s turns the page at 0.5 s and
			// at 1.0 s, each time with the sound. The flag set at the first turn stops the release
			// from adding a third.
			if (_isPressingPrevPageBtn ^ _isPressingNextPageBtn)
			{
				if (_isPressingPrevPageBtn == true)
				{
					_timePressingPrevPageBtn += Time.deltaTime;
					if (_timePressingPrevPageBtn >= _baseUI._pressTimeForChangePage)
					{
						_timePressingPrevPageBtn = 0.0f;
						_isChangedPrevPageOnPressBtn = true;
						ToPrevPage(true);
					}
				}
				else if (_isPressingNextPageBtn == true)
				{
					_timePressingNextPageBtn += Time.deltaTime;
					if (_timePressingNextPageBtn >= _baseUI._pressTimeForChangePage)
					{
						_timePressingNextPageBtn = 0.0f;
						_isChangedNextPageOnPressBtn = true;
						ToNextPage(true);
					}
				}
			}
			else
			{
				_timePressingPrevPageBtn = 0.0f;
				_timePressingNextPageBtn = 0.0f;
			}
		}
		//------------------------------

		//==============================
		// 選択関連
		//------------------------------
		/// <summary>
		/// 選択したアイテムのキーを取得する
		/// </summary>
		/// <returns>アイテムのキーを格納した文字列</returns>
		public string GetSelectedItemKey()
		{
			// Only meaningful in SINGLE mode; MULTI mode never sets _selectedPageItem.
			if (_selectedPageItem == null)
			{
				return null;
			}
			return _selectedPageItem._key;
		}

		/// <summary>
		/// キーを元にアイテムを探して選択する
		/// </summary>
		/// <param name="key">探すアイテムのキー</param>
		/// <returns>どのページにあったか</returns>
		public int SelectItemWithKey(string key)
		{
			// Returns the index of the page holding the first item with that key. When no item
			// matches, it returns the current display page. In SINGLE mode that case also clears
			// the selection; in MULTI mode a found item is toggled, not forced on.
			int pageNo = 0;
			PageItem item = FindItemWithKey(key, out pageNo);
			if (item != null)
			{
				ChangeSelectItem(item);
				return pageNo;
			}
			ChangeSelectItem(null);
			return _displayPageNo;
		}
		public void SelectMultiItem(List<string> keyList)
		{
			// Only turns flags on and never off; unknown keys are skipped, and a key listed twice
			// has no further effect.
			foreach (string key in keyList)
			{
				int pageNo;
				PageItem item = FindItemWithKey(key, out pageNo);
				if (item != null)
				{
					item.IsSelected = true;
				}
			}
			UpdateSelectMark();
		}
		private PageItem FindItemWithKey(string key, out int pageNo)
		{
			// Searches pages, then items, in order and returns the first match. On a miss pageNo
			// is 0 and the result is null.
			for (int i = 0; i < _pageList.Count; ++i)
			{
				Page page = _pageList[i];
				for (int j = 0; j < page.PageItemList.Count; ++j)
				{
					PageItem item = page.PageItemList[j];
					if (item.IsMatchKey(key) == true)
					{
						pageNo = i;
						return item;
					}
				}
			}
			pageNo = 0;
			return null;
		}
		private void ChangeSelectItem(PageItem item)
		{
			// In multi-select mode a null item, which SelectItemWithKey passes when the key is
			// not found, toggles nothing.
			if (_selectType == SelectType.MULTI)
			{
				if (item != null)
				{
					item.IsSelected = !item.IsSelected;
				}
				UpdateSelectMark();
			}
			else
			{
				_selectedPageItem = item;
				UpdateSelectMark();
			}
		}
		/// <summary>
		/// Redraws the marks on both frames. In SINGLE mode each slot compares its item with
		/// _selectedPageItem. In MULTI mode each slot reads its item's IsSelected, and the dialog's
		/// button1 is greyed when no key is selected.
		/// </summary>
		private void UpdateSelectMark()
		{
			switch (_selectType)
			{
				case SelectType.SINGLE:
					for (int i = 0; i < _pageDisplayFrameList.Length; ++i)
					{
						_pageDisplayFrameList[i].UpdateSelectMark(_selectedPageItem);
					}
					break;
				case SelectType.MULTI:
					for (int i = 0; i < _pageDisplayFrameList.Length; ++i)
					{
						_pageDisplayFrameList[i].UpdateSelectMarkFormMultiSelect(_isNotSelectItemToGrey);
					}
					if (_dialog != null)
					{
						List<string> keyList = GetSelectedList();
						UIManager.SetObjectToGrey(_dialog.button1.gameObject, keyList.Count == 0);
					}
					break;
			}
		}
		
		// newフラグの更新
		private void UpdateIsNewItem()
		{
			// Asks every item's delegate again, so the New marks reflect the state when Open is
			// called. The marks are drawn in AttachPageItem.
			for (int i = 0; i < _pageList.Count; ++i)
			{
				_pageList[i].UpdateIsNewItem();
			}
		}
		//------------------------------

		//==============================
		// utility関連
		//------------------------------
		// ページNoを範囲内に収める
		private int GetNormalizedPageNo(int pageNo)
		{
			// Wraps an index into 0..Count-1 by repeated subtraction or addition. With 5 pages, -1
			// becomes 4 and 7 becomes 2.
			int pageCount = _pageList.Count;
			for (; pageCount <= pageNo; pageNo -= pageCount) {}
			for (; pageNo < 0; pageNo += pageCount) {}
			return pageNo;
		}

		// ページが一枚のときは特殊な挙動を起こす
		private bool IsOnlyOnePage()
		{
			return (_pageList.Count == 1);
		}
		//------------------------------

		//==============================
		// 破棄
		//------------------------------
		private void OnDestroy()
		{
			// Releases assets of loaded pages; pages still queued are removed from the shared
			// static queue.
			UnloadAll();
		}
		//------------------------------

		// 要素並び
		private List<Page> _pageList = new List<Page>();

		// カテゴリごとの情報の並び
		private List<CategoryInfo> _categoryInfoList = new List<CategoryInfo>();

		public delegate bool IsNewItemDelegate();
		private delegate void OnClickPageItemDelegate(PageItem pageItem, PageDisplayFrame frame);
		private delegate void OnPressPageItemDelegate(PageItem pageItem, PageDisplayFrame frame, GameObject pressItem);
		
		public enum SelectType
		{
			SINGLE,
			MULTI
		}

		//==============================
		// 要素分けclass
		//------------------------------
		// ページ内の要素
		private class PageItem
		{
			/// <summary>
			/// Empty texture paths are turned into null in the constructor, so null is the only "no
			/// path" value that GetLoadPathList and OnEndLoad check.
			/// </summary>
			public readonly string _key;
			public readonly bool _isSelectable;
			public readonly IsNewItemDelegate _isNewItemMethod;
			public readonly string _loadTexPath;
			private readonly string _fetchTexPath;
			public readonly bool _isDisplaySprite;
			public readonly string _name;
			public readonly string[] _texts; 
			public readonly Action _onDisplay;

			public PageItem(string key, bool isSelectable, IsNewItemDelegate isNewItemMethod, string loadTexPath, string fetchTexPath, bool isDisplaySprite, string name, string[] texts, Action onDisplay, Action onClick, Action<GameObject> onPress)
			{
				if (loadTexPath == string.Empty)
				{
					loadTexPath = null;
				}
				if (fetchTexPath == string.Empty)
				{
					fetchTexPath = null;
				}

				_key = key;
				_isSelectable = isSelectable;
				_isNewItemMethod = isNewItemMethod;
				_loadTexPath = loadTexPath;
				_fetchTexPath = fetchTexPath;
				_isDisplaySprite = isDisplaySprite;
				_name = name;
				_texts = texts;
				_onDisplay = onDisplay;
				OnClick = onClick;
				OnPress = onPress;
				// Sets the New state once at creation; it is read again later through
				// UpdateIsNewItem. If no delegate is given it stays false.
				UpdateIsNewItem();

				Texture = null;
			}
			public bool IsMatchKey(string key)
			{
				return (_key == key);
			}
			public bool IsNewItem { get; private set; }		// 新着のItemかどうか
			public Texture Texture { get; private set; }
			public bool IsSelected { get; set; }	// 通知用ではない。内容物の情報。
			public Action OnClick { get; private set; }
			public Action<GameObject> OnPress { get; private set; }
			// 新着フラグの更新
			public void UpdateIsNewItem()
			{
				if (_isNewItemMethod != null)
				{
					IsNewItem = _isNewItemMethod();
				}
			}
			public void OnEndLoad()
			{
				// After the page's asset group has loaded, the texture is fetched by
				// _fetchTexPath. It may differ from _loadTexPath, which is the path put in the
				// load queue.
				if (_fetchTexPath != null)
				{
					Texture = (Cute.Toolbox.ResourcesManager.LoadObject(_fetchTexPath, true, false) as Texture);
				}
			}
			public void OnUnload()
			{
				Texture = null;
			}
		}

		// ページ単位
		private class Page
		{
			// ロードのための状態
			private enum LOAD_STATE
			{
				/// <summary>
				/// Load moves UNLOADED to WAITING; the queue's start callback moves WAITING to
				/// LOADING; its end callback moves to LOADED. Unload goes back to UNLOADED from
				/// LOADED or WAITING, and from LOADING it goes to CANCELING, which then finishes as
				/// an unload.
				/// </summary>
				WAITING,
				LOADING,
				LOADED,
				UNLOADED,
				CANCELING
			}

			// 静的なものを保持しとく。ロードキューは静的にすれば単一にできるので。
			private static LoadQueue s_loadQueue = new LoadQueue();

			/// <summary>
			/// A hash-code string identifies this page's entry in the shared queue, both for Add
			/// and for Remove.
			/// </summary>
			private readonly string _loadId;		// ハッシュつかってるのでconstにしてない
			public readonly string _category;
			public List<PageItem> PageItemList	{ get; private set; }
			
			// ロード中に重なり呼び出しが出ないように、状態を持たせとく。
			private LOAD_STATE _loadState = LOAD_STATE.UNLOADED;

			public Page(string category = null)
			{
				PageItemList = new List<PageItem>();
				_loadId = this.GetHashCode().ToString();
				_category = category;
			}

			public void AddItem(PageItem item)
			{
				PageItemList.Add(item);
			}

			public void Load(bool isPreferential)
			{
				// 未ロードでだけロードのスタートをかける
				if (IsLoadState(LOAD_STATE.UNLOADED))
				{
					SetLoadState(LOAD_STATE.WAITING);
					s_loadQueue.Add(isPreferential, _loadId, GetLoadPathList(), OnStartLoad, OnEndLoad);
					s_loadQueue.StartLoad();
				}
				// キャンセル待ちになってたらそれをなかったことに
				else if (IsLoadState(LOAD_STATE.CANCELING))
				{
					// The load in progress continues, and the earlier cancel is dropped.
					SetLoadState(LOAD_STATE.LOADING);
				}
			}
			private void OnStartLoad(string id)
			{	
				SetLoadState(LOAD_STATE.LOADING);
			}
			private void OnEndLoad(string id)
			{	
				// The state before this callback is kept so that a page canceled while loading is
				// marked LOADED and then passed to Unload. Unload then frees the asset group just
				// loaded, and the items never get textures.
				LOAD_STATE loadState = _loadState;
				SetLoadState(LOAD_STATE.LOADED);

				// キャンセル待ち状態だったら、取得終わり次第Unload処理
				if (loadState == LOAD_STATE.CANCELING)
				{
					Unload();
					return;
				}

				// PageItemに情報伝える
				for (int i = 0; i < PageItemList.Count; ++i)
				{
					PageItemList[i].OnEndLoad();
				}
			}

			public void Unload()
			{
				// サムネ画像読み込んでるときだけやる
				if (IsLoadState(LOAD_STATE.LOADED))
				{
					// Removes the same path list that was queued and then clears each item's
					// texture.
					SetLoadState(LOAD_STATE.UNLOADED);

					// ロードしてたパスを破棄
					Cute.Toolbox.ResourcesManager.RemoveAssetGroup(GetLoadPathList());
					for (int i = 0; i < PageItemList.Count; ++i)
					{
						PageItemList[i].OnUnload();
					}
				}
				// もしロード終わり切ってなかったら、ロードが終わってからアンロードで処理
				else if (IsLoadState(LOAD_STATE.LOADING))
				{
					SetLoadState(LOAD_STATE.CANCELING);
				}
				// それでもロード終わってないならキューからキャンセル
				else if (IsLoadState(LOAD_STATE.WAITING))
				{
					s_loadQueue.Remove(_loadId);
					SetLoadState(LOAD_STATE.UNLOADED);
				}
			}

			public bool IsLoaded()
			{
				return (IsLoadState(LOAD_STATE.LOADED));
			}
			public bool IsLoading()
			{
				// CANCELING is not counted as loading, so LoadDisplayPage's budget ignores pages
				// that are about to unload.
				return (IsLoadState(LOAD_STATE.WAITING) || IsLoadState(LOAD_STATE.LOADING));
			}
			public bool IsUnloaded()
			{
				return (IsLoadState(LOAD_STATE.UNLOADED));
			}

			public List<string> GetLoadPathList()
			{
				List<string> pathList = new List<string>();
				for (int i = 0; i < PageItemList.Count; ++i)
				{
					string loadTexPath = PageItemList[i]._loadTexPath;
					if (loadTexPath != null)
					{
						pathList.Add(loadTexPath);
					}
				}
				return pathList;
			}
			public void UpdateIsNewItem()
			{
				for (int i = 0; i < PageItemList.Count; ++i)
				{
					PageItemList[i].UpdateIsNewItem();
				}
			}

			// stateの設定取得（見やすいように）
			private void SetLoadState(LOAD_STATE state)
			{
				_loadState = state;
			}
			private bool IsLoadState(LOAD_STATE state)
			{
				return (_loadState == state);
			}
		}
		
		// ページ要素を表示する枠
		private class PageDisplayFrameItem
		{
			// コールバックの受け取り主（pageにしようとしたら、swapするので動的に受け取れない）
			private readonly PageDisplayFrame _parent;

			// パーツのオブジェクト
			private readonly ImageSelectionMainItem	_mainItem;

			// 紐づけてるデータ情報
			private PageItem _attachedPageItem;

			/// <summary>
			/// The click and press lambdas read _attachedPageItem when the event fires, not when
			/// they are built, so they always report the item shown at that moment, or null for an
			/// empty slot. The press lambda ignores its bool argument.
			/// </summary>
			public PageDisplayFrameItem(PageDisplayFrame parent, ImageSelectionMainItem mainItem, OnClickPageItemDelegate onClick, UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag, OnPressPageItemDelegate onPress)
			{
				_parent = parent;
				_mainItem = mainItem;
				_mainItem.SetColliderCallback(
					(g) =>
					{
						onClick(_attachedPageItem, _parent);
					},
					onDragStart,
					onDrag,
					(g, b) =>
					{
						onPress(_attachedPageItem, _parent, _mainItem.gameObject);
					});
				DetachPageItem();
			}

			// データの受け取りとか開放とか
			public void AttachPageItem(PageItem pageItem)
			{
				_attachedPageItem = pageItem;
				// Copies the item's current Texture, so the page has to be loaded first for the
				// picture to show. OnDisplay is held here and run later, when the frame's fade-in
				// ends.
				_mainItem.SetActiveMainSprite(pageItem._isDisplaySprite);
				_mainItem.SetMainTexture(pageItem.Texture);
				_mainItem.SetName(pageItem._name);
				_mainItem.SetTexts(pageItem._texts);
				_mainItem.SetActiveNewMark(pageItem.IsNewItem);
				OnDisplay = pageItem._onDisplay;
			}
			public void DetachPageItem()
			{
				_attachedPageItem = null;
				_mainItem.SetMainTexture(null);
				_mainItem.SetActiveMainSprite(false);
				_mainItem.SetActiveNewMark(false);
				_mainItem.SetName(string.Empty);
				_mainItem.SetTexts(null);
				OnDisplay = null;
			}
			
			// 全体の選択に合わせて、slectMarkの更新
			public void UpdateSelectMark(PageItem selectedPageItem)
			{
				// The extra null check keeps empty slots, whose item is null, from being marked
				// when nothing is selected.
				_mainItem.SetActiveSelectMark((selectedPageItem != null) && (_attachedPageItem == selectedPageItem));
			}
			// 全体の選択に合わせて、slectMarkの更新
			public void UpdateSelectMarkFormMultiSelect(bool isNotSelectItemToGrey)
			{
				// Grey is only set on occupied slots and only when the option is on; empty slots
				// only lose their mark.
				if (_attachedPageItem != null)
				{
					_mainItem.SetActiveSelectMark(_attachedPageItem.IsSelected);
					if (isNotSelectItemToGrey == true)
					{
						_mainItem.SetGrey(!_attachedPageItem.IsSelected);
					}
				}
				else
				{
					_mainItem.SetActiveSelectMark(false);
				}
			}
			
			// 表示し終わったときに呼ぶコールバック
			public Action OnDisplay { get; private set; }
		}
		
		// ページ要素の表示を捲る表示（画面全体）
		private class PageDisplayFrame
		{
			// 表示状態
			private enum STATE
			{
				NONE,
				APPEAR,
				DISPLAY,
				DISAPPEAR
			}
			// 現在状態（アニメーション中、静止など）を更新するために持たせとく
			private STATE _state;

			// NGUIの置き場
			private readonly UIPanel _panel;
			private readonly TweenPosition _tweenPos;
			private readonly TweenAlpha	_tweenAlpha;

			// 表示時にデフォルトに持っとく
			private readonly Vector3 _defaultDisplayPos;
			private readonly int _defaultDisplayPanelDepth;

			// 表示情報
			private readonly PageDisplayFrameItem[] _frameItemList;
			
			// このpageDisplayFrameにattachしているデータ
			private Page _attachedPage;

			/// <summary>
			/// addItemNum fixes the slot count, so a Page with more items than that could not be
			/// attached. AddItem keeps every page at or under _mainItemMaxNumPerPage.
			/// </summary>
			public PageDisplayFrame(GameObject pageGrid, GameObject partsMainItem, int addItemNum, int panelDepthAddValue, OnClickPageItemDelegate onClick, UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag, OnPressPageItemDelegate onPress)
			{
				_state = STATE.NONE;

				// NGUIの置き場はいつもの取る
				_panel = pageGrid.GetComponent<UIPanel>();
				_tweenPos = pageGrid.GetComponent<TweenPosition>();
				_tweenAlpha = pageGrid.GetComponent<TweenAlpha>();

				// 表示後のデフォルトを記録（あとで捲れるのとか反対に捲れて戻る演出加えるから）
				_defaultDisplayPos = pageGrid.transform.localPosition;
				// panelDepthAddValue is added here because Create shifts the real panel depths
				// after this constructor runs.
				_defaultDisplayPanelDepth = _panel.depth + panelDepthAddValue;

				// アイテムのオブジェクトを生成してあれこれ
				_frameItemList = new PageDisplayFrameItem[addItemNum];
				for (int i = 0; i < addItemNum; ++i)
				{
					ImageSelectionMainItem mainItem = NGUITools.AddChild(pageGrid, partsMainItem).GetComponent<ImageSelectionMainItem>();
					mainItem.gameObject.SetActive(true);
					mainItem.name = i.ToString() + "(Clone)";

					_frameItemList[i] = new PageDisplayFrameItem(this, mainItem, onClick, onDragStart, onDrag, onPress);
				}

				_attachedPage = null;
			}

			// データの受け取りとか開放とか
			public void AttachPage(Page page)
			{
				_attachedPage = page;

				// 取り付けたデータに含まれる分埋める
				List<PageItem> itemList = _attachedPage.PageItemList;
				// Items fill the slots in order, and the remaining slots are cleared, so nothing
				// from a previous page stays visible.
				for (int i = 0; i < itemList.Count; ++i)
				{
					_frameItemList[i].AttachPageItem(itemList[i]);
				}
				// データに含まれない分には空情報
				for (int i = itemList.Count; i < _frameItemList.Length; ++i)
				{
					_frameItemList[i].DetachPageItem();
				}
			}
			public void DetachPage()
			{
				for (int i = 0; i < _frameItemList.Length; ++i)
				{
					_frameItemList[i].DetachPageItem();
				}
				_attachedPage = null;
			}

			// 画像が表示しきっているか
			public bool IsDisplay()
			{
				return (IsState(STATE.DISPLAY));
			}
			// stateの設定取得（見やすいように）
			private bool IsState(STATE state)
			{
				return (_state == state);
			}

			// 表示の挙動
			public void Appear(float moveX, float posDuration, float alphaDuration)
			{
				_state = STATE.APPEAR;
				// The incoming frame gets its default depth and the outgoing one one less, so the
				// new page is drawn over the old while both move.
				_panel.depth = _defaultDisplayPanelDepth;
				StartTween(true, moveX, posDuration, alphaDuration);
			}
			public void Disappear(float moveX, float posDuration, float alphaDuration)
			{
				_state = STATE.DISAPPEAR;
				_panel.depth = _defaultDisplayPanelDepth - 1;
				StartTween(false, moveX, posDuration, alphaDuration);
			}

			// 捲りアニメーション
			private void StartTween(bool isAppear, float moveX, float posDuration, float alphaDuration)
			{
				// コールバック
				EventDelegate.Callback OnEndTweenAlpaha = () =>
				{
					// Reads the alpha reached when the fade finishes. Full alpha means the frame
					// is shown: it enters DISPLAY, which allows clicks, and runs the items'
					// OnDisplay callbacks. Zero alpha means it was hidden: it goes to NONE and its
					// items are cleared.
					float alpha = _tweenAlpha.value;
					// α値最大＝表示即
					if (alpha >= 1.0f)
					{
						_state = STATE.DISPLAY;
						OnDisplay();
					}
					// α値最小＝非表示のときは、表示のデータ整理しても良い
					else if (alpha <= 0.0f)
					{
						_state = STATE.NONE;
						DetachPage();
					}
				};

				
				Vector3 fromPos = _defaultDisplayPos;
				fromPos.x += moveX;
				// TweenPositionをzeroから開始させるのが死ぬほど面倒なので、自分で全部持ってる値で実行
				_tweenPos.from = isAppear ? fromPos : _defaultDisplayPos;
				_tweenPos.to = isAppear ? _defaultDisplayPos : fromPos;
				_tweenPos.duration = posDuration;
				_tweenPos.ResetToBeginning();
				_tweenPos.PlayForward();
				_tweenAlpha.from = isAppear ? 0.0f : 1.0f;
				_tweenAlpha.to = isAppear ? 1.0f : 0.0f;
				_tweenAlpha.duration = alphaDuration;
				_tweenAlpha.ResetToBeginning();
				_tweenAlpha.PlayForward();
				// α値の最後で状態を調整する
				_tweenAlpha.SetOnFinished(OnEndTweenAlpaha);

				// 時間0秒対策。アニメーションがないならコールバックを直で呼び出しとく
				if (alphaDuration <= 0.0f)
				{
					OnEndTweenAlpaha();
					_tweenAlpha.SetOnFinished(() =>
					{
					});
				}
			}
			
			// 全体の選択に合わせて、slectMarkの更新
			public void UpdateSelectMark(PageItem selectedPageItem)
			{
				for (int i = 0; i < _frameItemList.Length; ++i)
				{
					_frameItemList[i].UpdateSelectMark(selectedPageItem);
				}
			}
			
			// 全体の選択に合わせて、slectMarkの更新
			public void UpdateSelectMarkFormMultiSelect(bool isNotSelectItemToGrey)
			{
				for (int i = 0; i < _frameItemList.Length; ++i)
				{
					_frameItemList[i].UpdateSelectMarkFormMultiSelect(isNotSelectItemToGrey);
				}
			}

			// 捲れたらすべてのpageDisplayFrameItemの表示の振舞として保留していたコールバック実行
			private void OnDisplay()
			{
				// Runs each slot's held callback; empty slots have null there and are skipped.
				for (int i = 0; i < _frameItemList.Length; ++i)
				{
					_frameItemList[i].OnDisplay?.Invoke();
				}
			}
		}

		// カテゴリ情報まとめ
		private class CategoryInfo
		{
			/// <summary>
			/// Tracks only the category's newest page and how many items it holds; AddItem uses
			/// this to decide when to add another page.
			/// </summary>
			public readonly string _category;
			public Page LastPage { get; set; }
			public int LastPageItemNum { get; set; }

			public CategoryInfo(string category)
			{
				_category = category;
			}
		}
		//------------------------------
	}
}
