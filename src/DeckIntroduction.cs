/*
 * Shows a dialog that lists introduced decks, filtered by series, format and class. Create builds
 * the component and a hidden dialog. Start then loads the profile atlas, fetches the deck list
 * through DeckIntroductionTask, loads class art, shows the dialog and builds the format buttons
 * and class tabs. Picking a tab runs ChangePage, which loads top-card assets and fills a pooled
 * list of items; clicking an item opens a card-list view. Changing series or format re-runs the
 * fetch or the tab refresh, and the _isUpdateDeckList flag forces the current tab to rebuild.
 */
using Cute;
// using Cute.Sound;  (no such namespace; nothing here used it)
using static Cute.Toolbox;
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Wizard;
using static Wizard.CardMaster;
using static Wizard.Data;
using Wizard.Dialog;
using Wizard.UI.Common;
using Debug = UnityEngine.Debug;

public class DeckIntroduction : MonoBehaviour
{
    private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
    private static Cute.ResourcesManager ResourcesManager { get { return Cute.Toolbox.ResourcesManager; } }
    /// <summary>
    /// Width cap for the annotation label; wider text is shrunk to fit in SetAnnotationText.
    /// </summary>
    private const int MAX_WIDTH_ANNOTATION_LABEL = 210;
    private static readonly Vector2 FORMAT_CHANGE_UI_POSITION = new Vector2(-466, 246);
    private const Format DEFAULT_FORMAT = Format.Rotation;

    /// <summary>
    /// Maps each format the screen can show to its button category. Formats not listed, such as
    /// Format.Max, throw KeyNotFoundException when looked up. OnClickFormatBtn searches this map in
    /// reverse.
    /// </summary>
    private static readonly Dictionary<Format, FormatChangeUI.FormatCategory> FORMAT_TO_FORMAT_CATEGORY = new Dictionary<Format, FormatChangeUI.FormatCategory>()
    {
        { Format.Rotation, FormatChangeUI.FormatCategory.Rotation },
        { Format.Unlimited, FormatChangeUI.FormatCategory.Unlimited },
        { Format.Crossover, FormatChangeUI.FormatCategory.Crossover },
    };

    /// <summary>
    /// Asset paths kept for the dialog's whole lifetime (atlas and class art), released together in
    /// ReleaseResource.
    /// </summary>
    private List<string> _resourceList = new List<string>();
    /// <summary>
    /// Top-card material paths for the class and format currently shown; replaced each time a tab
    /// loads.
    /// </summary>
    private List<string> _loadTopCardAssetList = new List<string>();
    /// <summary>
    /// Pool of list items, reused by index across class changes rather than destroyed.
    /// </summary>
    private List<DeckIntroductionItem> _deckIntroductionItem = new List<DeckIntroductionItem>();
    [SerializeField] private TabList _tabList;
    [SerializeField] private UISprite _classIcon;
    [SerializeField] private UITexture _classCharaTexture;
    [SerializeField] private UILabel _className;
    [SerializeField] private UITexture _classBG;
    /// <summary>
    /// Series id meaning no explicit series: the task is then sent without SetParameter, and Start
    /// reads the id back from DisplaySeriesId.
    /// </summary>
    public const int LATEST_SERIES_ID = -1;
    private Format _formatState;
    private CardBasePrm.ClanType _classType = CardBasePrm.ClanType.NONE;
    [SerializeField] private UILabel _labelAnnotation;
    private UIAtlas _classIconAtlas;
    private List<string> _loadCardAssetList;
    [SerializeField] private GameObject _dialogAttachRoot;
    [SerializeField] private GameObject _deckViewPrefab;
    [SerializeField] private GameObject _cardDetailPrefab;
    [SerializeField] private GameObject _introductionItemPrefab;

    [SerializeField] private UIGrid _deckListGrid;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private GameObject _confirmLabelForRotation;

    private DialogBase _dialog;
    private DeckIntroductionTask _introductionTask;
    private GameObject _deckViewObj;
    private UICardList _cardList;
    private GameObject _cardDetailObj;
    private CardDetailUI _cardDetail;
    private FormatChangeUI _formatChangeUI;
    /// <summary>
    /// Annotation label position captured in Start and restored on each page change before any
    /// shift is applied.
    /// </summary>
    private Vector3 _anotationLabelDefaultPosition;
    private int _seriesId;
    /// <summary>
    /// Starts true so the first ChangePage always runs. UpdateClassTab sets it again so that
    /// reselecting the same class still rebuilds after a series or format change.
    /// </summary>
    private bool _isUpdateDeckList = true;

    /// <summary>
    /// Format.Max means no format was given; Start replaces it with the task's DisplayFormat. The
    /// dialog is created hidden and only activated in Start after loading. Closing the dialog
    /// destroys this object, which runs OnDestroy and releases the assets.
    /// </summary>
    public static void Create(GameObject prefab, GameObject parent, int seriesId = LATEST_SERIES_ID, Format format = Format.Max)
    {
        var introductionObject = NGUITools.AddChild(parent, prefab);
        var introduction = introductionObject.GetComponent<DeckIntroduction>();
        introduction.SetSeriesId(seriesId);
        introduction._formatState = format;

        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.AddButton(DialogBase.ButtonType.Gray, false, Wizard.Data.SystemText.Get("OtherTop_0065"));
        dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;
        dialog.isNotCloseWindowButton1 = true;
        // Button 1 opens the series picker and keeps this dialog open.
        dialog.onPushButton1 = introduction.CreateSelectSeriesIdDialog;
        dialog.AddButton(DialogBase.ButtonType.Close, true);
        dialog.TitleOnOff(false);
        dialog.CloseOnOff(false);
        dialog.SetSize(DialogBase.Size.XL);
        dialog.OnClose += () => { UnityEngine.GameObject.Destroy(introductionObject); };
        dialog.SetObj(introduction._dialogAttachRoot);
        introduction._dialog = dialog;

        dialog.gameObject.SetActive(false);
    }

    private void SetSeriesId(int seriesId)
    {
        _seriesId = seriesId;
    }

    /// <summary>
    /// The order matters. The task must finish before its display series and format are read. Class
    /// art is loaded before InitClassTab because ChangePage, reached through the tab callbacks,
    /// reads those textures.
    /// </summary>
    private IEnumerator Start()
    {
        _anotationLabelDefaultPosition = _labelAnnotation.transform.localPosition;

        yield return LoadAtlas();
        yield return StartCoroutine(StartDeckIntroductionTask());
        // Adopts the series id the task reports as displayed, which turns LATEST_SERIES_ID into a
        // concrete id.
        SetSeriesId(_introductionTask.DisplaySeriesId);
        yield return LoadResource();

        _dialog.gameObject.SetActive(true);

        // Falls back to the task's format only when none was given.
        if (_formatState == Format.Max)
        {
            _formatState = _introductionTask.DisplayFormat;
        }
        InitFormatBtn(_formatState);
        InitClassTab(_introductionTask);
    }

    private void OnDestroy()
    {
        ReleaseResource();
    }

    /// <summary>
    /// Creates a new task on each call, so a series change replaces the previous results. Connect
    /// is awaited, then the loop polls until the success callback has set the flag.
    /// </summary>
    private IEnumerator StartDeckIntroductionTask()
    {
        _introductionTask = new DeckIntroductionTask();

        if (_seriesId != LATEST_SERIES_ID)
        {
            _introductionTask.SetParameter(_seriesId);
        }

        var isSuccess = false;
        yield return StartCoroutine(NetworkManager.Connect(_introductionTask, (ret) => { isSuccess = true; }));
        while (!isSuccess)
        {
            yield return null;
        }
    }

    private void ReleaseResource()
    {
        ResourcesManager.RemoveAssetGroup(_resourceList);
        _resourceList.Clear();
        RemoveTopCardResource();
    }

    /// <summary>
    /// Loads the profile atlas bundle, then takes the UIAtlas for the class tab icon from the
    /// object at the fetch path.
    /// </summary>
    private IEnumerator LoadAtlas()
    {
        var path = UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Profile);
        _resourceList.Add(path);
        yield return StartCoroutine(ResourcesManager.LoadAssetAsync(path));
        
        path = UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Profile, null, true);
        _classIconAtlas = ResourcesManager.LoadObject<GameObject>(path, true).GetComponent<UIAtlas>();
    }

    /// <summary>
    /// The background name uses the class value padded to two digits; for example, class value 3
    /// gives bg_deck_info_03.
    /// </summary>
    private static string GetClassBGPath(CardBasePrm.ClanType classType, bool isFetch)
    {
        return ResourcesManager.GetAssetTypePath("bg_deck_info_" + ((int)classType).ToString("00"),
            ResourcesManager.AssetLoadPathType.Background, isFetch);
    }

    /// <summary>
    /// The texture name comes from the skin id in the class's chara data.
    /// </summary>
    private string GetClassCharaPath(CardBasePrm.ClanType classType, bool isFetch)
    {
        var assetName = Wizard.UI.Profile.ClassPage.GetCharaTexName(GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId((int)classType).skin_id);
        return ResourcesManager.GetAssetTypePath(assetName, ResourcesManager.AssetLoadPathType.ClassCharaProfile, isFetch);
    }

    /// <summary>
    /// Loads art for every class from FOREST through WILD_FORME as one group, using non-fetch
    /// paths. ChangePage later reads the same assets through the fetch variants.
    /// </summary>
    private IEnumerator LoadResource()
    {
        var loadList = new List<string>();
        for (int i = (int) CardBasePrm.ClanType.FOREST, iMax = (int) CardBasePrm.ClanType.WILD_FORME + 1; i < iMax; i++)
        {
            loadList.Add(GetClassCharaPath((CardBasePrm.ClanType)i, false));
            loadList.Add(GetClassBGPath((CardBasePrm.ClanType)i, false));
        }

        yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadList));
        _resourceList.AddRange(loadList);
    }

    /// <summary>
    /// Builds the distinct top-card material paths for decks of this class in the current format
    /// and loads them. Only then does it remove the previous group, which was copied aside before
    /// the list was cleared. onFinish (InitDeckList) runs after loading, while the loading overlay
    /// is still shown.
    /// </summary>
    private IEnumerator LoadTopCardResource(CardBasePrm.ClanType classType, Action<CardBasePrm.ClanType> onFinish)
    {
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

        var tempLoadList = new List<string>(_loadTopCardAssetList);
        _loadTopCardAssetList.Clear();

        for (var i = 0; i < _introductionTask._result.Count; i++)
        {
            var data = _introductionTask._result[i];
            var path = DeckIntroductionItem.GetCardMaterialPath(data.TopCardId);
            // The Contains check keeps a card shared by several decks from being listed twice.
            if (data.Deck.Format == _formatState && data.Deck.GetDeckClassID() == (int) classType && !_loadTopCardAssetList.Contains(path))
            {
                _loadTopCardAssetList.Add(path);
            }
        }

        yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadTopCardAssetList));
        ResourcesManager.RemoveAssetGroup(tempLoadList);
        onFinish.Call(classType);
        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
    }

    private void RemoveTopCardResource()
    {
        ResourcesManager.RemoveAssetGroup(_loadTopCardAssetList);
        _loadTopCardAssetList.Clear();
    }

    /// <summary>
    /// Adds one tab per class in order, grays out classes with no deck in the current format, and
    /// selects the first class that has one.
    /// </summary>
    private void InitClassTab(DeckIntroductionTask task)
    {
        _classIcon.atlas = _classIconAtlas;

        const int cStart = (int) CardBasePrm.ClanType.FOREST;
        const int cCnt = (int) CardBasePrm.ClanType.WILD_FORME + 1;

        var firstExistClassType = CardBasePrm.ClanType.NONE;
        for (var i = cStart; i < cCnt; i++)
        {
            var classType = (CardBasePrm.ClanType) i;
            var tab = _tabList.AddTab(_ => { ChangePage(classType); }, "class_tab_" + i.ToString("00"));
            if (task.IsExistClass(classType, _formatState))
            {
                if (firstExistClassType == CardBasePrm.ClanType.NONE)
                {
                    firstExistClassType = classType;
                }
            }
            else
            {
                // The tab index is the class value minus one, as in SelectTabByIndex below.
                _tabList.SetTabToGrayByIndex(i - 1, true);
            }

            tab.name = "Class_" + i + "(Clone)";
        }

        _tabList.Reset();
        _tabList.SelectTabByIndex((int) firstExistClassType - 1, true);
    }

    /// <summary>
    /// True only for the three listed series ids while Rotation is shown. It controls both the
    /// confirm label and the annotation offset.
    /// </summary>
    private bool NeedResurgentConfirmLabel()
    {
        if((_seriesId == 34) || (_seriesId == 33) || (_seriesId == 9))
        {
            if(_formatState == Format.Rotation)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Skips work when the same class is picked again, unless a refresh was requested. Updates
    /// class name, art and labels at once, then loads top-card assets asynchronously and builds the
    /// list in InitDeckList.
    /// </summary>
    private void ChangePage(CardBasePrm.ClanType classType)
    {
        if (_classType == classType && !_isUpdateDeckList)
        {
            return;
        }

        _classType = classType;
        _isUpdateDeckList = false;

        var charaData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId((int) classType);
        _className.text = charaData._className;
        ClassCharaPrm.SetClassLabelSetting(_className, classType);

        { // UITextureの情報設定
            _classCharaTexture.mainTexture =
                ResourcesManager.LoadObject(GetClassCharaPath(classType, true), true) as Texture;
            _classBG.mainTexture = ResourcesManager.LoadObject(GetClassBGPath(classType, true), true) as Texture;
        }

        _confirmLabelForRotation.SetActive(NeedResurgentConfirmLabel());
        // Reset first so a shift applied on a previous page does not carry over.
        _labelAnnotation.transform.localPosition = _anotationLabelDefaultPosition;


        // In Rotation, a class with any resurgent deck that is out of rotation shows no annotation
        // at all.
        if(IsNotCopyToUnlimited(classType) && _formatState == Format.Rotation)
        {
            _labelAnnotation.gameObject.SetActive(false);
        }
        else
        {
            string annotationText;
            // The annotation appears only when the task supplies alternative series text for the
            // current format.
            if (_introductionTask.AlternativeFormatAndSeries != null && _introductionTask.AlternativeFormatAndSeries.TryGetValue(_formatState, out annotationText))
            {
                _labelAnnotation.gameObject.SetActive(true);
                SetAnnotationText(annotationText);

                if (NeedResurgentConfirmLabel())
                {
                    // Shifted to y 209 while the confirm label is visible.
                    _labelAnnotation.transform.localPosition = new Vector3(_anotationLabelDefaultPosition.x, 209, _anotationLabelDefaultPosition.z);
                }
            }
            else
            {
                _labelAnnotation.gameObject.SetActive(false);
            }
        }

        StartCoroutine(LoadTopCardResource(classType, InitDeckList));
    }

    /// <summary>
    /// True if any result deck of this class has a resurgent card and is out of rotation format.
    /// The format of the deck entry itself is not checked here.
    /// </summary>
    private bool IsNotCopyToUnlimited(CardBasePrm.ClanType classType)
    {
        for (int i = 0; i < _introductionTask._result.Count; i++)
        {
            DeckData deckData = _introductionTask._result[i].Deck;

            if (deckData.HasResurgentCard() && deckData.IsOutOfRotationFormat && deckData.GetDeckClassID() == (int)classType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Hides every pooled item, reuses items by index for the matching decks, and adds new ones
    /// only when the pool is short. For example, with 5 pooled items and 3 matching decks, items 0
    /// to 2 are reinitialised and items 3 and 4 stay hidden.
    /// </summary>
    private void InitDeckList(CardBasePrm.ClanType classType)
    {
        for (int i = 0; i < _deckIntroductionItem.Count; i++)
        {
            _deckIntroductionItem[i].gameObject.SetActive(false);
        }

        var targetIntroductionData = new List<DeckIntroductionTask.IntroductionData>();
        
        for (var i = 0; i < _introductionTask._result.Count; i++)
        {
            var data = _introductionTask._result[i];
            if (data.Deck.GetDeckClassID() == (int) classType && data.Deck.Format == _formatState)
            {
                targetIntroductionData.Add(data);
            }
        }

        for (int i = 0; i < targetIntroductionData.Count; i++)
        {
            DeckIntroductionItem item = null;
            if (i < _deckIntroductionItem.Count)
            {
                item = _deckIntroductionItem[i];
                item.gameObject.SetActive(true);
            }
            else
            {
                item = NGUITools.AddChild(_deckListGrid.gameObject, _introductionItemPrefab).GetComponent<DeckIntroductionItem>();
                _deckIntroductionItem.Add(item);
            }

            item.Initialize(targetIntroductionData[i]);
            item.OnClick = OnClickDeck;
        }

        // Lays out the grid again after the item count changes, then resets the scroll view.
        _deckListGrid.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Builds the format switcher once at startup; later changes go through UpdateFormatChangeUI.
    /// The second button is Crossover only if the task has Crossover decks; otherwise it is hidden.
    /// </summary>
    private void InitFormatBtn(Format format)
    {
        _formatState = format;
        var currentCategory = FORMAT_TO_FORMAT_CATEGORY[_formatState];
        var otherCategory = _introductionTask.IsExistFormat(Format.Crossover)
            ? FORMAT_TO_FORMAT_CATEGORY[Format.Crossover]
            : FormatChangeUI.FormatCategory.Hide;

        _formatChangeUI = FormatChangeUI.Create(currentCategory, otherCategory, OnClickFormatBtn);
        _formatChangeUI.ShowOldRotationIcon();
        _dialog.SetObj(_formatChangeUI.gameObject, FORMAT_CHANGE_UI_POSITION);
    }

    /// <summary>
    /// Measures the text at natural width first. If it exceeds 210, the label switches to shrinking
    /// within a fixed 210 width; shorter text keeps its natural width.
    /// </summary>
    private void SetAnnotationText(string serieasName)
    {
        _labelAnnotation.overflowMethod = UILabel.Overflow.ResizeFreely;
        _labelAnnotation.text = Wizard.Data.SystemText.Get("OtherTop_0068", new string[]{serieasName});
        _labelAnnotation.ProcessText();
        if (_labelAnnotation.width > MAX_WIDTH_ANNOTATION_LABEL)
        {
            _labelAnnotation.overflowMethod = UILabel.Overflow.ShrinkContent;
            _labelAnnotation.width = MAX_WIDTH_ANNOTATION_LABEL;
        }
    }

    private void OnClickDeck(DeckIntroductionTask.IntroductionData data)
    {
        ShowDeckView(data.Deck);
    }

    /// <summary>
    /// The card detail and deck view are created once and reused. The detail panel is made first
    /// because the card list is initialised with it.
    /// </summary>
    private void ShowDeckView(DeckData deck)
    {
        const string layerName = "Detail";
        if (_cardDetailObj == null)
        {
            _cardDetailObj = NGUITools.AddChild(gameObject, _cardDetailPrefab);
            _cardDetail = _cardDetailObj.GetComponent<CardDetailUI>();
            _cardDetail.Initialize(LayerMask.NameToLayer(layerName), Wizard.CardMaster.CardMasterId.Default);
            _cardDetailObj.SetActive(false);
        }

        if (_deckViewObj == null)
        {
            _deckViewObj = Instantiate(_deckViewPrefab);
            _cardList = _deckViewObj.GetComponent<UICardList>();

            _cardList.Init(gameObject, _cardDetail, null, OnCloseDeckView, layerName, true);
            _deckViewObj.SetActive(false);
        }

        // Spring is disabled on the scroll view while the deck view is open; OnCloseDeckView calls
        // UpdatePosition on return.
        _scrollView.DisableSpring();
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        StartCoroutine(CardLoadCoroutine(deck));
    }

    /// <summary>
    /// Loads assets for the deck's cards before filling the list, waits one frame after setup, then
    /// hides the dialog and shows the view. _loadCardAssetList is kept so OnCloseDeckView can
    /// release it.
    /// </summary>
    private IEnumerator CardLoadCoroutine(DeckData deck)
    {
        var cardIdList = deck.GetCardIdList();

        _cardList.RemoveData();
        _loadCardAssetList = _cardList.GetLoadFileList(cardIdList as List<int>);
        yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList));

        _cardList.IsEnableMyRotationDisplay = false;
        _cardList.IsConventionDeckIntroduction = true;
        _cardList.SetDeck(deck);
        // Only Rotation decks get a format icon here.
        if (deck.Format == Format.Rotation)
        {
            _cardList.SetFormatIcon("icon_rotation_s");
        }
        _cardList.UpdateShortageRedEther();
        _cardList.SetShortageCardVisible(_cardList.IsEnableShortageCardVisible);
        _cardList.SetActiveDeckIntroductionObj(true);
        yield return null;

        _dialog.SetDisp(false);
        _deckViewObj.SetActive(true);

        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
    }

    /// <summary>
    /// Restores the dialog, hides the view and releases that deck's card assets. The view object
    /// itself is kept for reuse.
    /// </summary>
    private void OnCloseDeckView()
    {
        _dialog.SetDisp(true);
        _deckViewObj.SetActive(false);
        _scrollView.UpdatePosition();
        if (_loadCardAssetList != null)
        {
            ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
            _loadCardAssetList.Clear();
        }

    }

    /// <summary>
    /// The picker's selection callback writes _seriesId immediately. prevSeriesId is kept to
    /// compare when the decision button is pressed and to restore on closing without a choice, and
    /// reloading happens only if the id changed.
    /// </summary>
    private void CreateSelectSeriesIdDialog()
    {
        var prevSeriesId = _seriesId;

        var dialog = DeckIntroductionPeriodSelectDialog.Create(_seriesId, _introductionTask, newId =>
        {
            _seriesId = newId;
        });

        // Layers the picker above the dialog. For a base depth of 10, the picker is set to 15 and
        // its inside panel to 16. Every panel under the inside object, including itself, then has
        // 17 added, so the inside panel ends at 33 and a child at depth 2 becomes 19.
        var depth = _dialogAttachRoot.GetComponentInChildren<UIPanel>().depth + 5;
        dialog.SetPanelDepth(depth, false);
        dialog.InsideObject.GetComponent<UIPanel>().depth = depth + 1;
        var panels = dialog.InsideObject.GetComponentsInChildren<UIPanel>();
        foreach (var panel in panels)
        {
            panel.depth += depth + 2;
        }

        dialog.SetTitleLabel(Wizard.Data.SystemText.Get("OtherTop_0066"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
        dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;

        dialog.onPushButton1 = () =>
        {
            if (_seriesId != prevSeriesId)
            {
                StartCoroutine(ChangeDeckIntroductionSeries());
            }
        };

        dialog.onCloseWithoutSelect = () => { _seriesId = prevSeriesId; };
    }

    /// <summary>
    /// Refetches with the new _seriesId, then settles the format before rebuilding tabs, since tab
    /// graying depends on _formatState.
    /// </summary>
    private IEnumerator ChangeDeckIntroductionSeries()
    {
        yield return StartCoroutine(StartDeckIntroductionTask());
        UpdateFormatChangeUI();
        UpdateClassTab();
    }

    /// <summary>
    /// Unlike InitClassTab, adds no tabs. It only updates gray states, clearing gray where decks
    /// now exist, then selects the first available class with the refresh flag set.
    /// </summary>
    private void UpdateClassTab()
    {
        _isUpdateDeckList = true;

        const int cStart = (int)CardBasePrm.ClanType.FOREST;
        const int cCnt = (int)CardBasePrm.ClanType.WILD_FORME + 1;

        var firstExistClassType = CardBasePrm.ClanType.NONE;
        for (var i = cStart; i < cCnt; i++)
        {
            var classType = (CardBasePrm.ClanType)i;
            if (_introductionTask.IsExistClass(classType, _formatState))
            {
                if (firstExistClassType == CardBasePrm.ClanType.NONE)
                {
                    firstExistClassType = classType;
                }
                _tabList.SetTabToGrayByIndex(i - 1, false);
            }
            else
            {
                _tabList.SetTabToGrayByIndex(i - 1, true);
            }
        }

        _tabList.Reset();
        _tabList.SelectTabByIndex((int)firstExistClassType - 1, true);
    }

    /// <summary>
    /// Maps the category back to its format. The sound plays even when the format is unchanged, and
    /// nothing else happens in that case.
    /// </summary>
    private void OnClickFormatBtn(FormatChangeUI.FormatCategory formatCategory)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
        var format = FORMAT_TO_FORMAT_CATEGORY.First(data => data.Value == formatCategory).Key;
        if (_formatState == format)
        {
            return;
        }

        _formatState = format;
        UpdateClassTab();
    }

    /// <summary>
    /// Enables a button for each format present in the new results, then moves _formatState off any
    /// format that has none. For example, Crossover with no Crossover decks becomes Rotation, and
    /// if Rotation is also missing it then becomes Unlimited.
    /// </summary>
    private void UpdateFormatChangeUI()
    {
        var rotationExistence = _introductionTask.IsExistFormat(Format.Rotation);
        var unlimitedExistence = _introductionTask.IsExistFormat(Format.Unlimited);
        var crossoverExistence = _introductionTask.IsExistFormat(Format.Crossover);

        _formatChangeUI.SetEnableFormatButton(FORMAT_TO_FORMAT_CATEGORY[Format.Rotation], rotationExistence);
        _formatChangeUI.SetEnableFormatButton(FORMAT_TO_FORMAT_CATEGORY[Format.Unlimited], unlimitedExistence);
        _formatChangeUI.UpdateAnotherFormatButton(crossoverExistence
            ? FORMAT_TO_FORMAT_CATEGORY[Format.Crossover]
            : FormatChangeUI.FormatCategory.Hide);

        if (_formatState == Format.Crossover && !crossoverExistence)
        {
            _formatState = Format.Rotation;
        }

        if (_formatState != Format.Crossover)
        {
            if (!rotationExistence)
            {
                _formatState = Format.Unlimited;
            }
            else if (!unlimitedExistence)
            {
                _formatState = Format.Rotation;
            }
        }

        _formatChangeUI.ChangeFormat(FORMAT_TO_FORMAT_CATEGORY[_formatState]);
    }
}
