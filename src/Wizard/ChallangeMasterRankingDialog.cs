/*
 * Shows the challenge master ranking on up to two pages, two-pick and sealed. Create requests
 * ChallangeRankingTask; OnReceive shows a no-data message when both lists are empty and builds the
 * dialog otherwise. Initialize clones the scroll view template once per list. Only the page in
 * _currentType is active: the buttons, a horizontal flick, or a scroll during a drag swap it, and
 * RefreshSelectedPage shows the matching list, resets its scroll and retitles the dialog. When one
 * list is empty, page switching is never wired and the buttons are hidden.
 */
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class ChallangeMasterRankingDialog : MonoBehaviour
    {
        /// <summary>
        /// Which ranking page is shown; TWO_PICK is the default value of _currentType.
        /// </summary>
        enum Type
        {
            TWO_PICK,
            SEALED
        }

        [SerializeField]
        GameObject _originalPlatPrefabe;

        [SerializeField]
        SimpleScrollViewUI _simpleScrollViewOriginal;

        [SerializeField]
        UIButton _prevButton;

        [SerializeField]
        UIButton _nextButton;

        // SimpleScrollUI
        SimpleScrollViewUI _scrollView2Pick;

        SimpleScrollViewUI _scrollViewSealed;

        // リスト作成に使う部品が入った者
        ChallangeMasterRankingScrollViewSetting _2PickDialog;

        ChallangeMasterRankingScrollViewSetting _sealedDialog;

        const int DIALOG_PANEL_DEPTH = 30;

        // リストスクロール時に動く幅
        const float FLICK_MARGIN = 70f;

        /// <summary>
        /// Set at drag start and cleared after a page switch, so one drag turns at most one page.
        /// </summary>
        bool _isDragging;

        DialogBase _dialog;

        private ChallangeRankingTask _rankingTask;

        private Type _currentType;

        /// <summary>
        /// 2pick か sealed の片方しかないか
        /// </summary>
        public bool IsSinglePage
        {
            get
            {
                // True when either list is empty. Since OnReceive stops when both are empty, true
                // here means exactly one page has rows.
                return _rankingTask.RankingList2Pick.Count == 0 ||
                       _rankingTask.RankingListSealed.Count == 0;
            }
        }

        public static void Create(GameObject prefab)
        {
            ChallangeRankingTask task = new ChallangeRankingTask();
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, result =>
            {
                OnReceive(task, prefab);
            }));
        }

        public static void OnReceive(ChallangeRankingTask task, GameObject prefab)
        {
            // Both lists empty: only a confirmation message appears, and the ranking prefab is
            // never instantiated.
            if (task.RankingList2Pick.Count == 0 && task.RankingListSealed.Count == 0)
            {
                ShowNoneDataDialog();
                return;
            }

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetPanelDepth(DIALOG_PANEL_DEPTH);
            var dialogObj = GameObject.Instantiate(prefab).GetComponent<ChallangeMasterRankingDialog>();
            dialog.SetObj(dialogObj.gameObject);
            // Initialize receives the DialogBase so it can retitle it on each page change.
            dialogObj.Initialize(dialog, task);
        }

        public static void ShowNoneDataDialog()
        {
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Profile_0025")).SetPanelDepth(DIALOG_PANEL_DEPTH);
        }

        void Initialize(DialogBase dialog, ChallangeRankingTask task)
        {
            // Must be set before IsSinglePage is read, both in InitializeDragEvent and further
            // below.
            _rankingTask = task;
            _dialog = dialog;

            // Otherwise _currentType keeps its default TWO_PICK; e.g. 0 two-pick rows and 5 sealed
            // rows start on the sealed page.
            if (task.RankingList2Pick.Count == 0)
            {
                _currentType = Type.SEALED;
            }

            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            // リスト再利用用の親
            var parentObj = _simpleScrollViewOriginal.transform.parent.gameObject;

            // リスト再生成
            _scrollView2Pick = NGUITools.AddChild(parentObj, _simpleScrollViewOriginal.gameObject).GetComponent<SimpleScrollViewUI>();
            // Both lists are copies of the template under its own parent, and each copy carries a
            // ChallangeMasterRankingScrollViewSetting giving its collider and UIScrollView.
            _scrollViewSealed = NGUITools.AddChild(parentObj, _simpleScrollViewOriginal.gameObject).GetComponent<SimpleScrollViewUI>();

            _2PickDialog = _scrollView2Pick.gameObject.GetComponent<ChallangeMasterRankingScrollViewSetting>();
            _sealedDialog = _scrollViewSealed.gameObject.GetComponent<ChallangeMasterRankingScrollViewSetting>();

            InitializeDragEvent(_2PickDialog._collider);
            InitializeDragEvent(_sealedDialog._collider);

            // リストを初期化する
            _scrollView2Pick.CreateScrollView(task.RankingList2Pick.Count, InitializePlate2Pick);
            // CreateScrollView gets the row count and a callback that fills the plate at each
            // index from the matching list.
            _scrollViewSealed.CreateScrollView(task.RankingListSealed.Count, InitializePlateSealed);

            // 原本をとじる
            _simpleScrollViewOriginal.gameObject.SetActive(false);

            if(IsSinglePage)
            {
                _prevButton.gameObject.SetActive(false);
                _nextButton.gameObject.SetActive(false);
            }
            
            RefreshSelectedPage();
        }

        void InitializePlate2Pick(int index, GameObject obj)
        {
            // index is the row position handed in by CreateScrollView and is used directly on
            // RankingList2Pick.
            var info = _rankingTask.RankingList2Pick[index];

            obj.GetComponent<ChallangeRankingPlate>().Initialize(info);
        }

        void InitializePlateSealed(int index, GameObject obj)
        {
            var info = _rankingTask.RankingListSealed[index];

            obj.GetComponent<ChallangeRankingPlate>().Initialize(info);
        }

        void Start()
        {
            _prevButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickPagteChangeButton(true);
            }));

            // Both buttons pass true, so both play the decide sound rather than the slide sound.
            _nextButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickPagteChangeButton(true);
            }));
        }

        void InitializeDragEvent(GameObject dragObj)
        {
            // ページが1つだけだったら反応しないように
            if (IsSinglePage)
            {
                return;
            }

            UIEventListener.Get(dragObj).onDragStart = (obj) =>
            {
                _isDragging = true;
            };

            UIEventListener.Get(dragObj).onDrag = (obj, delta) =>
            {
                // Looks at the horizontal part of a single drag event's delta. A move of at least
                // FLICK_MARGIN (70) in either direction swaps the page; smaller moves do nothing.
                if (delta.x >= FLICK_MARGIN)
                {
                    if(_isDragging)
                    {
                        OnClickPagteChangeButton(false);
                        _isDragging = false;
                    }
                }
                else if(delta.x <= -FLICK_MARGIN)
                {
                    if(_isDragging)
                    {
                        OnClickPagteChangeButton(false);
                        _isDragging = false;
                    }
                }
            };

            // Scroll input swaps the page only while _isDragging is still set, whichever way it
            // scrolls.
            UIEventListener.Get(dragObj).onScroll = (obj, delta) =>
            {
                if (delta > 0)
                {
                    if(_isDragging)
                    {
                        OnClickPagteChangeButton(false);
                        _isDragging = false;
                    }
                }
                else
                {
                    if(_isDragging)
                    {
                        OnClickPagteChangeButton(false);
                        _isDragging = false;
                    }
                }
            };
        }

        void OnClickPagteChangeButton(bool isChangeByButton)
        {
            if (isChangeByButton)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            }
            else
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
            }

            // Flips between the two types, so direction does not matter: every button press, flick
            // or qualifying scroll leads to the other page.
            _currentType = _currentType == Type.TWO_PICK ? Type.SEALED : Type.TWO_PICK;
            RefreshSelectedPage();
        }

        void RefreshSelectedPage()
        {
            _scrollView2Pick.gameObject.SetActive(_currentType == Type.TWO_PICK);
            _scrollViewSealed.gameObject.SetActive(_currentType == Type.SEALED);

            SystemText systemText = Data.SystemText;

            string modeName;
            if(_currentType == Type.TWO_PICK)
            {
                modeName = systemText.Get("Arena_NewMode");
                // Resets the scroll position of the list being shown each time its page is
                // selected.
                _2PickDialog._scrollView.ResetPosition();
            }
            else
            {
                modeName = systemText.Get("BattleName_Sealed");
                _sealedDialog._scrollView.ResetPosition();
            }
            // The mode name fills the Arena_0140 title format, so the title follows the current
            // page.
            _dialog.SetTitleLabel(systemText.Get("Arena_0140", modeName));
        }
    }
}
