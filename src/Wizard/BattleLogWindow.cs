/*
 * Runs the battle log window, which has four tab panels for battle, played cards, destroyed cards
 * and information. The pages loop through arrow buttons, horizontal swipes or Show, and a row of
 * radio icons marks the current page. Page numbers and BattleLogType share the values 0 to 3, so
 * ChangePage casts the number straight to the type and SetActiveLogType lights the icon at the
 * same index. Show fades and slides the panel in and creates a hidden close dialog that routes its
 * close to BattleLogManager.HideLog. Hide stops the motion, closes the card list and destroys that
 * dialog. A card list sub-panel shows the cards behind a clicked log entry and closes when the tab
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
// using Wizard.Utils; (no such namespace; nothing here used it)

namespace Wizard
{
    namespace Battle
    {
        namespace UI
        {
            public class BattleLogWindow : MonoBehaviour
            {
                /// <summary>
                /// These values double as page numbers: ChangePage casts 0 to 3 into this type and
                /// SetActiveLogType compares them with radio icon indexes, so the member order
                /// matters.
                /// </summary>
                public enum BattleLogType
                {
                    Battle = 0,
                    PlayCardLog,
                    Destruction,
                    Information,
                }

                /// <summary>
                /// Locks a drag to one direction once its movement is classified, so a vertical
                /// scroll never turns pages.
                /// </summary>
                private enum DRAG_DIRECTION
                {
                    NONE,
                    VERTICAL,
                    HORIZONTAL,
                }

                //移動の方向
                private enum MoveSide
                {
                    Left,
                    Right,
                }

                private enum LogScrollList
                {
                    Battle,
                    PlayCardLog,
                    Destruction,
                    Information,

                    Max
                }

                /// <summary>
                /// Limit on the x part of the normalised drag delta. A delta of (3, 4) gives 0.6,
                /// which is below 0.8, so that drag counts as vertical.
                /// </summary>
                private const float FLICK_ANGLE_LIMIT_X_NORMALIZE = 0.8f; //画面をフリックしていると判定する角度
                /// <summary>
                /// This is compared with the raw horizontal delta of a single drag event, not with
                /// an angle; a move of more than 70 in x turns a page.
                /// </summary>
                private const float DRAG_DEGREE = 70f; //ログ画面の動作のために，水平に一定以上ドラッグしたか判定するための角度
                /// <summary>
                /// Number of seconds during which further horizontal drags are ignored after a
                /// swipe has turned a page.
                /// </summary>
                private const float DELAY_LOG_CHANGE_DRAG = 0.2f;   //ドラッグによるログ切り替えの遅延

                /// <summary>
                /// Panel position set in Awake and again in Show; Show's slide ends at this
                /// position.
                /// </summary>
                private static readonly Vector3 WINDOW_POS = new Vector3(360f, 0, 0);     // 右にはける用.
                [SerializeField]
                public UIPanel _mainPanel;
                [SerializeField]
                public UILabel _mainPanelTitle;
                [SerializeField]
                public GameObject _backSprite;

                /// <summary>
                /// Each tab object needs a UIPanel. The battle, destruction and play-card tabs also
                /// need their log components, since Awake and SetActiveLogType fetch them by type.
                /// </summary>
                [SerializeField]
                public GameObject _battleTab;
                [SerializeField]
                public GameObject _destructionTab;
                [SerializeField]
                public GameObject _playCardLogTab;
                [SerializeField]
                public BattleLogTabInformation _informationTab;

                [SerializeField]
                public GameObject _pDestLog;
                [SerializeField]
                public GameObject _eDestLog;
                [SerializeField]
                public GameObject _pPlayCardLog;
                [SerializeField]
                public GameObject _ePlayCardLog;

                [SerializeField]
                public UIButton _closeButton;
                [SerializeField]
                public UIButton _leftArrow;
                [SerializeField]
                public UIButton _rightArrow;
                [SerializeField]
                public UIButton _BG;
                [SerializeField]
                public UISprite _line;

                [SerializeField]
                private UIGrid _radioIconGrid;
                [SerializeField]
                private UISprite _radioIconOriginal;
                /// <summary>
                /// One icon per page, filled in Awake; icon i marks page i.
                /// </summary>
                private List<UISprite> _radioIcons = new List<UISprite>();

                public UIWidget CardListPanel;
                public UILabel CardListPanelTitle;
                public Transform CardListPanelContent;
                public UISprite CardListBg;
                public DetailPanelControl.ItemCursor ItemCursor;

                /// <summary>
                /// The card list background is the item cursor's height plus 57, capped at 558. A
                /// cursor height of 235 gives 292, and any height past 501 gives 558. Each list
                /// item advances the cursor by 47.
                /// </summary>
                private const int CARD_LIST_PANEL_OFFSET = 57;
                private const int CARD_LIST_MAX_HEIGHT = 558;
                private const int CARD_LIST_ITEM_COEFFICIENT = 47;
                public BattleLogInfoItem DisplayingBattleInfo;

                public BattleLogTabBattle LogBattle;
                public BattleLogTabCardLogManager LogDestruction;
                public BattleLogTabCardLogManager PlayCardLog;
                /// <summary>
                /// Hidden close dialog created by Show and destroyed by Hide.
                /// </summary>
                private DialogBase _dummyDialog;

                /// <summary>
                /// Current page, 0 to 3, equal to the BattleLogType value of the shown tab.
                /// </summary>
                private int _currentPage = 0;
                private BattleLogType _battleLogType;
                /// <summary>
                /// Set for DELAY_LOG_CHANGE_DRAG after a swipe page turn, blocking another turn
                /// until it clears.
                /// </summary>
                private bool _isBattleLogChangeNow;
                private Vector3 _touchPoint;
                private DRAG_DIRECTION _dragDirection;

                private const int LOG_PAGE_NUM = 4; //0:Battle, 1:PlayCardLog, 2:Destruction,3:Information

                // Use this for initialization
                void Awake()
                {
                    _mainPanel.transform.localPosition = WINDOW_POS;
                    // Tab components are fetched here. The two card log managers receive this
                    // window and their log type, and the information tab receives this window.
                    LogBattle = _battleTab.GetComponent<BattleLogTabBattle>();
                    LogDestruction = _destructionTab.GetComponent<BattleLogTabCardLogManager>();
                    PlayCardLog = _playCardLogTab.GetComponent<BattleLogTabCardLogManager>();
                    LogDestruction.SetUp(this, BattleLogType.Destruction);
                    PlayCardLog.SetUp(this, BattleLogType.PlayCardLog);
                    _informationTab.SetUp(this);

                    SetInActiveAllLog();

                    // Builds LOG_PAGE_NUM icons from the template in page order, so index i
                    // matches page i. Each icon's scale is reset to one after it joins the grid.
                    int numRadioIcon = LOG_PAGE_NUM;
                    for (var i = 0; i < numRadioIcon; ++i)
                    {
                        var radioIcon = Instantiate(_radioIconOriginal);
                        _radioIcons.Add(radioIcon);
                        _radioIconGrid.AddChild(radioIcon.transform);
                        radioIcon.transform.localScale = Vector3.one;
                    }
                }

                // Use this for initialization
                void Start()
                {
                    // Attaches the atlas to the whole window, then wires the buttons. The close
                    // button and the background both hide the log through BattleLogManager, and
                    // the arrows step one page.
                    UIManager.GetInstance().AttachAtlas(gameObject, true);

                    _closeButton.onClick.Add(new EventDelegate(BattleLogManager.GetInstance().HideLog));
                    _BG.onClick.Add(new EventDelegate(BattleLogManager.GetInstance().HideLog));
                    _leftArrow.onClick.Add(new EventDelegate(() => { PreviousPage(); }));
                    _rightArrow.onClick.Add(new EventDelegate(() => { NextPage(); }));
                }

                //ドラッグ開始
                public void LogOnDragStart(GameObject go)
                {
                    // Each drag starts unclassified and clears the swipe lockout.
                    _dragDirection = DRAG_DIRECTION.NONE;
                    _isBattleLogChangeNow = false;
                }

                //ドラッグ中
                public void LogOnDrag(GameObject go, Vector2 delta)
                {
                    // Once a drag is marked vertical, the rest of it is ignored until
                    // LogOnDragEnd.
                    if (_dragDirection == DRAG_DIRECTION.VERTICAL)
                    {
                        return;
                    }

                    //縦方向の画面スクロールと思われる傾きの場合
                    if (Mathf.Abs(delta.normalized.x) < FLICK_ANGLE_LIMIT_X_NORMALIZE && _dragDirection == DRAG_DIRECTION.NONE)
                    {
                        _dragDirection = DRAG_DIRECTION.VERTICAL;
                        return;
                    }

                    // A move past the threshold turns a page only when no lockout is running.
                    // Dragging right (positive x) goes to the previous page, and dragging left
                    // goes to the next. A mostly horizontal move of 70 or less leaves the drag
                    // unclassified, so the next event is checked again.
                    if (Mathf.Abs(delta.x) > DRAG_DEGREE && !_isBattleLogChangeNow)
                    {
                        _dragDirection = DRAG_DIRECTION.HORIZONTAL;
                        if (delta.x > 0)
                        {
                            SlidePage(MoveSide.Left);
                        }
                        else
                        {
                            SlidePage(MoveSide.Right);
                        }
                        // Starts the lockout so that one long swipe turns at most one page every
                        // 0.2 seconds.
                        StartCoroutine(DelayBattleLogChangeDrag());
                    }
                }

                private IEnumerator DelayBattleLogChangeDrag()
                {
                    _isBattleLogChangeNow = true;
                    yield return new WaitForSeconds(DELAY_LOG_CHANGE_DRAG);
                    _isBattleLogChangeNow = false;
                }

                //ドラッグ終了
                public void LogOnDragEnd(GameObject go)
                {
                    // Clears the direction so the next drag is classified afresh.
                    _dragDirection = DRAG_DIRECTION.NONE;
                }

                public void Show(BattleLogType logType, bool isPlayer = true)
                {
                    // The dialog is built once per opening and kept inactive, with no back view
                    // and no close sound. When it starts closing, the whole log is hidden through
                    // BattleLogManager.
                    if (_dummyDialog == null)
                    {
                        _dummyDialog = UIManager.GetInstance().CreateDialogClose(false, false);
                        _dummyDialog.gameObject.SetActive(false);
                        _dummyDialog.InactiveBackView();
                        _dummyDialog.CloseSe = Se.TYPE.NONE;
                        _dummyDialog.OnCloseStart += () =>
                        {
                            BattleLogManager.GetInstance().HideLog();
                        };
                    }
                    
                    _battleLogType = logType;
                    SetActiveLogType(logType, true);
                    SetActiveRadioIcons(true);
                    _leftArrow.gameObject.SetActive(true);
                    _rightArrow.gameObject.SetActive(true);
                    // The page set here matches the enum value: Battle 0, PlayCardLog 1,
                    // Destruction 2, Information 3.
                    switch (logType)
                    {
                        case BattleLogType.Battle:
                            _currentPage = 0;
                            LogBattle.Show();
                            break;
                        case BattleLogType.Destruction:
                            _currentPage = 2;
                            LogDestruction.Show();
                            break;
                        case BattleLogType.PlayCardLog:
                            _currentPage = 1;
                            PlayCardLog.Show();
                            break;
                        case BattleLogType.Information:
                            _currentPage = 3;
                            _informationTab.Show();
                            break;
                    }
                    // Fades from alpha 0 to 1 over 0.3 seconds while sliding up from 5 units below
                    // WINDOW_POS with an exponential ease-out.
                    _mainPanel.alpha = 0f;
                    TweenAlpha.Begin(_mainPanel.gameObject, 0.3f, 1f);
                    _mainPanel.transform.localPosition = WINDOW_POS;
                    iTween.MoveFrom(_mainPanel.gameObject, iTween.Hash(
                        "y", WINDOW_POS.y - 5,
                        "time", 0.3f,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutExpo));
                }

                public void Hide()
                {
                    // Stops any running slide and closes the card list. The dialog field is
                    // cleared before Destroy so that the next Show builds a fresh dialog.
                    iTween.Stop(_mainPanel.gameObject);
                    HideCardListPanel();

                    if (_dummyDialog != null)
                    {
                        var dummyDialog = _dummyDialog;
                        _dummyDialog = null;
                        Destroy(dummyDialog.gameObject);
                    }
                }

                private void ChangeLogType(BattleLogType logType, bool isPlayer = true)
                {
                    // Does nothing when the tab is unchanged. Otherwise it closes any open card
                    // list and shows the new tab's content.
                    if (logType == _battleLogType)
                    {
                        return; //次のタブと現在のタブが一緒であれば実行しない
                    }

                    _battleLogType = logType;
                    SetActiveLogType(_battleLogType, false);
                    SetActiveLogType(logType, true);

                    HideCardListPanel();
                    switch (logType)
                    {
                        case BattleLogType.Battle:
                            LogBattle.Show();
                            break;
                        case BattleLogType.Destruction:
                            LogDestruction.Show();
                            break;
                        case BattleLogType.PlayCardLog:
                            PlayCardLog.Show();
                            break;
                        case BattleLogType.Information:
                            _informationTab.Show();
                            break;
                    }

                }

                private bool ChangePage(int page)
                {
                    // Wraps pages that fall out of range: 4 becomes 0 and -1 becomes 3, so
                    // NextPage from Information goes to Battle. Any selected log item is unclicked
                    // before the switch. The method always returns true, so both arrow handlers
                    // always play the slide sound.
                    int max = LOG_PAGE_NUM;
                    if (page == max)
                    {
                        _currentPage = 0;
                    }
                    else if (page < 0)
                    {
                        _currentPage = max - 1;
                    }
                    else
                    {
                        _currentPage = page;
                    }

                    // Relies on page numbers equalling BattleLogType values.
                    BattleLogType nextPageType = (BattleLogType)Enum.ToObject(typeof(BattleLogType), _currentPage);
                    BattleLogManager manager = BattleLogManager.GetInstance();
                    if (manager._clickLogItem != null)
                    {
                        manager._clickLogItem.OnUnClickLog();
                    }
                    ChangeLogType(nextPageType);
                    return true;
                }

                private void PreviousPage()
                {
                    if (ChangePage(_currentPage - 1) == true)
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
                    }
                }

                private void NextPage()
                {
                    if (ChangePage(_currentPage + 1) == true)
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
                    }
                }

                //指定した方向にページをスライドさせる
                private void SlidePage(MoveSide move)
                {
                    // Left, which comes from dragging right, goes back a page, and Right goes
                    // forward.
                    switch (move)
                    {
                        case MoveSide.Left:
                            PreviousPage();
                            break;
                        case MoveSide.Right:
                            NextPage();
                            break;
                    }
                }


                private void SetActiveLogType(BattleLogType logType, bool isActive)
                {
                    // Shows the panel for logType at alpha 1 and hides the other three at alpha 0
                    // with the panel disabled. It then swaps icon sprite names. For Destruction,
                    // icon 2 has _off replaced by _on, and every other icon has _on replaced by
                    // _off.
                    var battlePanel = _battleTab.GetComponent<UIPanel>();
                    var destPanel = _destructionTab.GetComponent<UIPanel>();
                    var playcardPanel = _playCardLogTab.GetComponent<UIPanel>();

                    UIPanel active = null;
                    switch (logType)
                    {
                        case BattleLogType.Battle:
                            active = battlePanel;
                            break;
                        case BattleLogType.Destruction:
                            active = destPanel;
                            break;
                        case BattleLogType.PlayCardLog:
                            active = playcardPanel;
                            break;
                        case BattleLogType.Information:
                            active = _informationTab.Panel;
                            break;
                    }
                    if (active != null)
                    {
                        active.alpha = 1;
                        active.enabled = true;
                    }

                    List<UIPanel> other = new List<UIPanel>() { battlePanel, playcardPanel, destPanel, _informationTab.Panel };
                    other.Remove(active);
                    foreach (var e in other)
                    {
                        e.alpha = 0;
                        e.enabled = false;
                    }

                    for (int i = 0; i < LOG_PAGE_NUM; i++)
                    {
                        if (i == (int)logType)
                        {
                            _radioIcons[i].spriteName = _radioIcons[i].spriteName.Replace("_off", "_on");
                        }
                        else
                        {
                            _radioIcons[i].spriteName = _radioIcons[i].spriteName.Replace("_on", "_off");
                        }

                    }
                }

                //ログの動きが不安定なので、ログを最初にすべて画面外に出しておく
                public void SetInActiveAllLog()
                {
                    // Only the battle and destruction panels are hidden here; the other two are
                    // handled by SetActiveLogType.
                    var battlePanel = _battleTab.GetComponent<UIPanel>();
                    var destPanel = _destructionTab.GetComponent<UIPanel>();

                    destPanel.alpha = 0;
                    destPanel.enabled = false;
                    battlePanel.alpha = 0;
                    battlePanel.enabled = false; 
                }

                private void SetActiveRadioIcons(bool isActive)
                {
                    for (int i = 0; i < _radioIcons.Count; i++)
                    {
                        _radioIcons[i].gameObject.SetActive(isActive);
                    }
                }

                //ダメージやトークンの召喚のログをクリックしたときに行う処理．表示に使うログ情報と，カードの入った配列を渡してあげる
                public void ShowCardListPanel(string cardListTitle, List<BattleCardBase> displayCardList, BattleLogInfoItem displayBattleInfo)
                {
                    // Replaces any open list. It marks the clicked info item as open, destroys the
                    // old entries, and adds one greyed log item per card. Each item is forced to
                    // the normal texture and stacked by a fresh ItemCursor, 47 units at a time.
                    // Cards for which CreateLogItem returns null are skipped.
                    HideCardListPanel();
                    DisplayingBattleInfo = displayBattleInfo;
                    DisplayingBattleInfo.SetOpenButton(true);

                    //タイトルの設定
                    CardListPanelTitle.text = cardListTitle;

                    //ログで表示するカードたちの設定

                    NGUITools.DestroyChildren(CardListPanelContent);
                    var battleManager = BattleManagerBase.GetIns();
                    var battleMgr = BattleLogManager.GetInstance();

                    ItemCursor = new DetailPanelControl.ItemCursor();

                    for (int i = 0; i < displayCardList.Count; ++i)
                    {
                        var battleCardBase = displayCardList[i];

                        var battleLogItem = BattleLogManager.CreateLogItem(true);

                        if (battleLogItem == null)
                        { continue; }

                        battleLogItem.SetCardTextureColorToGrey();
                        battleLogItem.Setup(battleCardBase, battleManager.BattlePlayer, battleManager,
                            battleMgr, false, BattleLogItem.CardTextureOption.ForceNormal);
                        battleLogItem.gameObject.name = "0"; //中から通すクリックイベントが通らなかったので無理やりテクスチャ型を通すために，中に入れたことを表す名前をつけてあげる
                        battleLogItem.SetFusionIngredientInfoList();

                        battleLogItem.transform.SetParent(CardListPanelContent);
                        battleLogItem.transform.localScale = Vector3.one;
                        battleLogItem.transform.localPosition = Vector3.zero;
                        battleLogItem.gameObject.SetActive(true);

                        var yOffset = ItemCursor.AddAndGetCenterOffset(CARD_LIST_ITEM_COEFFICIENT);
                        battleLogItem.transform.localPosition = new Vector3(0, yOffset, 0);
                    }


                    // Background size, anchors and scroll limits are set before the panel is
                    // shown. The collider resize and the scroll reset follow activation.
                    CardListBg.height = Math.Min((int)ItemCursor.Height + CARD_LIST_PANEL_OFFSET, CARD_LIST_MAX_HEIGHT);
                    var panel = CardListPanelContent.GetComponent<UIPanel>();
                    panel.ResetAndUpdateAnchors();

                    var scrollView = CardListPanelContent.GetComponent<UIScrollView>();
                    scrollView.RestrictWithinBounds(true);
                    scrollView.UpdateScrollbars();

                    CardListPanel.gameObject.SetActive(true);

                    CardListBg.ResizeCollider();
                    scrollView.ResetPosition();

                    // Any selected log item is unclicked once the list is shown.
                    BattleLogManager manager = BattleLogManager.GetInstance();
                    if (manager._clickLogItem != null)
                    {
                        manager._clickLogItem.OnUnClickLog();
                    }
                }

                /// <summary>
                /// カードの一覧を表示する液晶を非表示にする
                /// </summary>
                public void HideCardListPanel()
                {
                    // Calling this twice is harmless, because the second call finds no info item
                    // to reset.
                    CardListPanel.gameObject.SetActive(false);
                    if (DisplayingBattleInfo != null)
                    {
                        DisplayingBattleInfo.SetOpenButton(false);
                        DisplayingBattleInfo = null;
                    }
                }

                /// <summary>
                /// 画面をスワイプしてページを動かすイベントをつける
                /// </summary>
                public void SetSwipeEvent()
                {
                    // All three drag handlers are set on the background sprite, and
                    // RemoveSwipeEvent clears them again.
                    UIEventListener.Get(_backSprite).onDragStart = LogOnDragStart;
                    UIEventListener.Get(_backSprite).onDrag = LogOnDrag;
                    UIEventListener.Get(_backSprite).onDragEnd = LogOnDragEnd;
                }

                /// <summary>
                /// This clears onPress and the drag handlers set by SetSwipeEvent.
                /// </summary>
                public void RemoveSwipeEvent()
                {
                    UIEventListener.Get(_backSprite).onPress = null;
                    UIEventListener.Get(_backSprite).onDragStart = null;
                    UIEventListener.Get(_backSprite).onDrag = null;
                    UIEventListener.Get(_backSprite).onDragEnd = null;
                }

                public void Clear()
                {
                    // Only empties the list; the icon objects stay under the grid.
                    _radioIcons.Clear();
                }
            }
        } // UI
    } // Battle
} // Wizard
