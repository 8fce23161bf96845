/*
 * Builds a paged grid of battle-stage tiles where the player can switch stages off one at a time
 * or all at once, and saves which stages are off. LoadResource loads the stage textures as a
 * group, and OnDestroy releases that group. Initialize builds pages of up to nine tiles, reads the
 * saved off-list into SettingOffStageIndexs and refreshes the views. That array is indexed in
 * OpenBattleFieldIdList order and is the state shared by tile clicks, the all-off button, the view
 * updates and SaveSetting. Paging by button or drag exists only with more than nine stages, and
 * Update holds off new page changes for 0.2 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// 世界選択のウィンドウ
/// </summary>
public class BattleStageChoiceWindow : MonoBehaviour
{
    /// <summary>
    /// One visible page. Obj is the grid's GameObject, which ChangePage shows and moves, and
    /// StageList holds the page's tiles in stage order.
    /// </summary>
    public class PageData
    {
        public readonly GameObject Obj;
        public BattleStageChoiceObject[] StageList;

        public PageData(BattleStageChoiceObject[] stageList, GameObject obj)
        {
            StageList = stageList;
            Obj = obj;
        }
    }

    public class StageData
    {
        public GameObject StageDataObject;
        public string TextureName;

        public StageData(GameObject obj, string textureName)
        {
            StageDataObject = obj;
            TextureName = textureName;
        }
    }

    /// <summary>
    /// Grids created by AddStageTable, one per page, repositioned once all of them exist.
    /// </summary>
    List<UIGrid> _stagePageList = new List<UIGrid>();

    /// <summary>
    /// Pages in creation order, so page p holds stages from p*9 onward; UpdateStageOffView depends
    /// on this when it walks every tile with one running index.
    /// </summary>
    List<PageData> _pageList = new List<PageData>();

    /// <summary>
    /// Makes repeated Initialize calls return early, so handlers and pages are never added twice.
    /// </summary>
    bool _initializeEnd;

    /// <summary>
    /// 参照
    /// </summary>
    [SerializeField]
    UIButton _leftButton;

    [SerializeField]
    UIButton _rightButton;

    [SerializeField]
    UIButton _allOffButton;

    [SerializeField]
    BoxCollider _flickCollider;

    [SerializeField]
    UIGrid _radioIconsGrid;

    [SerializeField]
    UIGrid _deckTableOriginal;

    [SerializeField]
    GameObject _deckTableRoot;

    [SerializeField]
    BattleStageChoiceObject _battleTageSelectOriginal;

    [SerializeField]
    UISprite _radioIconOriginal;

    [SerializeField]
    GameObject _allOnLabel;

    [SerializeField]
    GameObject _allOffLabel;

    /// <summary>
    /// Set true only when there are more than nine stages; it gates the page buttons, drag handling
    /// and radio icons.
    /// </summary>
    bool _isScroll = true;

    /// <summary>
    /// 現在のページ
    /// </summary>
    int _currentPage = 0;

    /// <summary>
    /// ページ切り替え中か
    /// </summary>
    bool _isChangePage = false;

    /// <summary>
    /// ページ切り替えからの経過時間
    /// </summary>
    float _timeChangePage = 0;

    /// <summary>
    /// ラジオアイコン
    /// </summary>
    List<UISprite> _radioIconClones = new List<UISprite>();

    /// <summary>
    /// 選択可能なステージの最大数
    /// </summary>
    int _maxSelectStageNum = 0;

    /// <summary>
    /// Per-stage off flags in OpenBattleFieldIdList order; true means the stage is switched off.
    /// </summary>
    public bool[] SettingOffStageIndexs { get; private set; }

    /// <summary>
    /// Receives true when every stage is off and false otherwise, on each all-off press and each
    /// label refresh.
    /// </summary>
    public Action<bool> OnAllOff { get; set; }

    //1テーブルにおける最大数
    const int MAXNUM_STAGE_PER_TABLE = 9;



    /// <summary>
    /// Releases the page-change lock 0.2 seconds after a change starts, the same length as the
    /// tween in ChangePage.
    /// </summary>
    private void Update()
    {
        if (_isChangePage)
        {
            _timeChangePage += Time.deltaTime;
            if (_timeChangePage >= 0.2f)
            {
                _isChangePage = false;
                _timeChangePage = 0.0f;
            }
        }
    }

    /// <summary>
    /// Asset paths loaded as a group by LoadResource and released in OnDestroy.
    /// </summary>
    List<string> _loadedResourceList = new List<string>();
    /// <summary>
    /// Position in OpenBattleFieldIdList of the stage for the next tile; AddStageTable advances it
    /// across all pages.
    /// </summary>
    int _loadDoneStageTextureNum = 0;

    /// <summary>
    /// リソースのロード
    /// </summary>
    /// <param name="onLoadEnd"></param>
    /// <returns></returns>
    public IEnumerator LoadResource(Action onLoadEnd)
    {
        // Shows a loading indicator, loads one texture path per open stage as a single group, then
        // hides the indicator and calls onLoadEnd.
        UIManager.GetInstance().createInSceneCenterLoading();
        var ras = Toolbox.ResourcesManager;
        for (int i = 0; i < Data.Load.data.OpenBattleFieldIdList.Count; i++)
        {
            // Stage IDs are parsed as integers and padded to two digits, so ID "7" gives
            // BattleStage_07; an ID that isn't numeric throws here.
            string textureName = "BattleStage_"+(int.Parse(Data.Load.data.OpenBattleFieldIdList[i])).ToString("00");
            _loadedResourceList.Add(ras.GetAssetTypePath(textureName, Cute.ResourcesManager.AssetLoadPathType.BattleStage));
        }
        yield return StartCoroutine(ras.LoadAssetGroupAsync(_loadedResourceList));

        UIManager.GetInstance().closeInSceneCenterLoading();
        onLoadEnd.Call();
    }

    public void Initialize()
    {
        if (_initializeEnd)
        {

            return;
        }
        _initializeEnd = true;

        PlayerPrefsWrapper.TurnOnFirsStageIfStageIdListAllOff();

        _maxSelectStageNum = Data.Load.data.OpenBattleFieldIdList.Count;

        // Nine or fewer stages fit on one page, so paging is turned off.
        if (_maxSelectStageNum <= MAXNUM_STAGE_PER_TABLE)
        {
            _isScroll = false;
        }
        else
        {
            _isScroll = true;
        }

        // The page buttons and flick dragging are wired only when paging is on.
        if (_isScroll)
        {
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


        // The all-off button toggles. If every stage is already off it turns them all on,
        // otherwise it turns them all off; it then reports the result through OnAllOff and redraws
        // the tiles.
        UIEventListener.Get(_allOffButton.gameObject).onClick += (g) =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            if (IsAllOff())
            {
                for (int i = 0; i < SettingOffStageIndexs.Length; i++)
                {
                    SettingOffStageIndexs[i] = false;
                }

                _allOnLabel.gameObject.SetActive(false);
                _allOffLabel.gameObject.SetActive(true);
                OnAllOff(false);
            }
            else
            {

                for (int i = 0; i < SettingOffStageIndexs.Length; i++)
                {
                    SettingOffStageIndexs[i] = true;
                }

                _allOnLabel.gameObject.SetActive(true);
                _allOffLabel.gameObject.SetActive(false);
                OnAllOff(true);
            }

            UpdateStageOffView();
        };

        // テーブルの作成 9つずつ
        _radioIconClones = new List<UISprite>();
        // This array is sized before the tiles are built; the saved state replaces it once the
        // pages exist.
        SettingOffStageIndexs = new bool[_maxSelectStageNum];
        int restStageNum = _maxSelectStageNum;
        _loadDoneStageTextureNum = 0;

        // Example: 20 stages give tableSize 3 and tables of 9, 9 and 2, after which restStageNum
        // is -7 and the loop ends. With 18 stages the break ends it after two tables.
        int tableSize = 1 + restStageNum / MAXNUM_STAGE_PER_TABLE;
        for (int i = 0; i < tableSize; i++)
        {
            int stageNumInTable = restStageNum;

            if (stageNumInTable >= MAXNUM_STAGE_PER_TABLE)
            {
                stageNumInTable = MAXNUM_STAGE_PER_TABLE;
            }

            //新規に参照ロード
            AddStageTable(i, stageNumInTable);

            restStageNum -= MAXNUM_STAGE_PER_TABLE;
            if (restStageNum <= 0)
            {
                break;
            }
        }

        if (!_isScroll)
        {
            _leftButton.gameObject.SetActive(false);
            _rightButton.gameObject.SetActive(false);
        }

        for (int i = 0; i < _stagePageList.Count; i++)
        {
            _stagePageList[i].Reposition();
        }

        foreach (PageData data in _pageList)
        {
            data.Obj.SetActive(false);
        }
        _pageList[_currentPage].Obj.SetActive(true);

        // Reads the saved off-list only after the pages are built, replacing the array sized
        // above.
        SettingOffStageIndexs = ConvertSaveDataToStageIndexList();

        UpdateStageOffView();
        UpdateAllOnOffLabel();
        UpdateRadioButtonView();
    }

    /// <summary>
    /// Splits the saved comma-separated stage IDs and sets the flag at the index of each one found
    /// in OpenBattleFieldIdList; saved IDs that are not in that list are ignored.
    /// </summary>
    private bool[] ConvertSaveDataToStageIndexList()
    {
        var before = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.OFF_STAGE_ID);
        string[] stageIdList = before.Split(',');
        bool[] ret = new bool[_maxSelectStageNum];
        for (var j = 0; j < stageIdList.Length; j++) {
            for (var i = 0; i < _maxSelectStageNum; i++) {
                if (stageIdList[j] == Data.Load.data.OpenBattleFieldIdList[i].ToString()) {
                    ret[i] = true;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Writes the current off flags to the same saved key that ConvertSaveDataToStageIndexList
    /// reads.
    /// </summary>
    public void SaveSetting()
    {
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.OFF_STAGE_ID, PlayerPrefsWrapper.ConvertStageIdListToSaveData(SettingOffStageIndexs));
    }

    /// <summary>
    /// ステージオフ描画更新
    /// </summary>
    private void UpdateStageOffView()
    {
        // A single running index across all pages lines up with the flag array because pages are
        // built in stage order.
        int stageIndex = 0;

        foreach (PageData pageData in _pageList)
        {
            foreach (BattleStageChoiceObject stageData in pageData.StageList)
            {
                if (SettingOffStageIndexs[stageIndex])
                {
                    stageData.SettingOffSelect(true);
                }
                else
                {
                    stageData.SettingOffSelect(false);
                }

                stageIndex++;
            }
        }
    }

    /// <summary>
    /// Shows the label for what the all-off button would do next and reports through OnAllOff
    /// whether every stage is off.
    /// </summary>
    private void UpdateAllOnOffLabel()
    {
        if (IsAllOff())
        {
            _allOnLabel.gameObject.SetActive(true);
            _allOffLabel.gameObject.SetActive(false);

            OnAllOff(true);
        }
        else
        {
            _allOnLabel.gameObject.SetActive(false);
            _allOffLabel.gameObject.SetActive(true);

            OnAllOff(false);
        }
    }

    /// <summary>
    /// True when every flag is set, and also when there are no stages at all; the loop stops at the
    /// first stage that is still on.
    /// </summary>
    private bool IsAllOff()
    {
        bool ret = true;
        for (int i = 0; i < _maxSelectStageNum; i++)
        {
            if (!SettingOffStageIndexs[i])
            {
                ret = false;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Builds one page. It clones the grid template under the root, adds createNum tiles for the
    /// next stages in order, adds a radio icon when paging is on, and records the page.
    /// </summary>
    private void AddStageTable(int tableIndex, int createNum)
    {
        BattleStageChoiceObject[] stageData = new BattleStageChoiceObject[createNum];
        UIGrid grid = Instantiate(_deckTableOriginal);
        grid.transform.parent = _deckTableRoot.transform;
        grid.transform.localScale = Vector3.one;
        grid.transform.localPosition = Vector3.zero;

        int cnt = 0;
        grid.sorting = UIGrid.Sorting.Custom;
        _stagePageList.Add(grid);

        for (int i = 0; i < createNum; i++)
        {
            // 新規に参照ロード
            string textureName = Data.Load.data.OpenBattleFieldIdList[_loadDoneStageTextureNum];
            // The flag index is tableIndex*9+i; for example, the third tile on the second page
            // gets index 11.
            BattleStageChoiceObject materialObj = CreateStageFrame(tableIndex * MAXNUM_STAGE_PER_TABLE + i, textureName);
            _loadDoneStageTextureNum++;
            grid.AddChild(materialObj.transform);
            materialObj.transform.localScale = Vector3.one;
            // cnt stays 0, so the tiles on each page are named 0 to createNum-1.
            materialObj.name = (cnt + i).ToString();
            stageData[i] = materialObj;
        }

        if (_isScroll)
        {
            UISprite radioIcon = Instantiate(_radioIconOriginal);
            _radioIconClones.Add(radioIcon);
            _radioIconsGrid.AddChild(radioIcon.transform);
            radioIcon.transform.localScale = Vector3.one;
        }

        PageData pageData = new PageData(stageData, grid.gameObject);
        _pageList.Add(pageData);
    }

    /// <summary>
    /// Creates one tile, wires its press animation and a click that toggles flag index, loads its
    /// stage texture and passes drags on to page flicking.
    /// </summary>
    private BattleStageChoiceObject CreateStageFrame(int index, string textureId)
    {
        BattleStageChoiceObject materialObj = Instantiate(_battleTageSelectOriginal);
        materialObj.Init();
        UIEventListener.Get(materialObj.gameObject).onPress += (g, b) =>
        {
            StartCoroutine(PushedAnimation(g));
        };

        materialObj._onButton += () =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            // Flips only this stage's flag, then redraws every tile and the all-on/all-off label.
            SettingOffStageIndexs[index] = !SettingOffStageIndexs[index];

            UpdateStageOffView();
            UpdateAllOnOffLabel();
        };
        var resourceLoader = Toolbox.ResourcesManager;
        // Builds the same two-digit name as LoadResource, so the path matches the group loaded
        // there.
        string textureName = "BattleStage_"+(int.Parse(textureId)).ToString("00");
        Texture tx = resourceLoader.LoadObject<Texture>(resourceLoader.GetAssetTypePath(textureName, Cute.ResourcesManager.AssetLoadPathType.BattleStage, true), true);

        materialObj.SettingTexture(tx);

        UIEventListener.Get(materialObj.gameObject).onDrag += OnDragPanel;
        return materialObj;
    }

    void OnDragPanel(GameObject obj, Vector2 dir)
    {
        if (!_isScroll)
        {
            return;
        }

        // A drag delta of 70 or more to the right goes to the previous page and -70 or less goes
        // to the next page; smaller drags do nothing.
        if (dir.x >= 70)
        {
            PrevPage();
        }
        else if (dir.x <= -70)
        {
            NextPage();
        }
    }

    void NextPage()
    {
        if (ChangePage(_currentPage + 1))
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
        }
    }

    void PrevPage()
    {
        if (ChangePage(_currentPage - 1))
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
        }
    }

    /// <summary>
    /// 指定したページに移動
    /// </summary>
    /// <param name="newPage">移動先のページ</param>
    /// <param name="isImmediate">アニメなし</param>
    bool ChangePage(int newPage, bool isImmediate = false)
    {
        // Wraps past either end and slides the old page out and the new one in over 0.2 seconds.
        // It returns false only while an earlier change is still locked.
        int oldPage = _currentPage;
        if (_isChangePage)
        {
            return false;
        }

        // The page count comes from the radio icons, which exist one per page and only when paging
        // is on.
        int pageCount = _radioIconClones.Count;
        bool isLoop = false;
        // Example with 3 pages: -1 wraps to 2 and 3 wraps to 0, and both are marked as a loop.
        if (newPage < 0)
        {
            newPage = pageCount - 1;
            isLoop = true;
        }

        if (newPage >= pageCount)
        {
            newPage = 0;
            isLoop = true;
        }

        // Moving to the page already shown snaps without animation and sets no lock.
        if (oldPage == newPage)
        {
            isImmediate = true;
        }

        _currentPage = newPage;

        foreach (PageData data in _pageList)
        {
            data.Obj.SetActive(false);
        }

        // Both the old and the new page stay active, so the old page is visible while it slides
        // out.
        _pageList[_currentPage].Obj.SetActive(true);
        _pageList[oldPage].Obj.SetActive(true);


        // A forward move gives -1400: the old page slides left and the new one enters from +1400.
        // A wrap flips the sign, so Next from the last page to page 0 still slides like a forward
        // move.
        float range = _currentPage < oldPage ? 1400 : -1400;

        if (isLoop)
        {
            range = -range;
        }

        var oldAfterPosition = new Vector3(range, 0, 0);
        var nextAfterPosition = new Vector3(-range, 0, 0);
        Vector3 nextPosition = Vector3.zero;

        _pageList[_currentPage].Obj.transform.localPosition = nextAfterPosition;

        TweenPosition.Begin(_pageList[oldPage].Obj, isImmediate ? 0.0f : 0.2f, oldAfterPosition);
        TweenPosition.Begin(_pageList[_currentPage].Obj, isImmediate ? 0.0f : 0.2f, nextPosition);

        if (!isImmediate)
        {
            _isChangePage = true;
        }

        UpdateRadioButtonView();

        // Radio icons are shown only when there are two or more pages.
        _radioIconsGrid.gameObject.SetActive(_pageList.Count >= 2);

        return true;
    }

    /// <summary>
    /// ラジオアイコンの描画更新
    /// </summary>
    private void UpdateRadioButtonView()
    {
        // Swaps the _off and _on parts of each icon's sprite name, so the icon sprites must be
        // named with those suffixes.
        for (int i = 0; i < _radioIconClones.Count; i++)
        {
            if (i == _currentPage)
            {
                _radioIconClones[i].spriteName = _radioIconClones[i].spriteName.Replace("_off", "_on");
            }
            else
            {
                _radioIconClones[i].spriteName = _radioIconClones[i].spriteName.Replace("_on", "_off");
            }
        }
    }

    /// <summary>
    /// スケールをちょっと変更
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    IEnumerator PushedAnimation(GameObject obj)
    {
        // Plays the tile's TweenScale forward and reverses it once the left mouse button is
        // released; a tile without a TweenScale is left as it is.
        var scl = obj.GetComponent<TweenScale>();
        if (!scl)
        {
            yield break;
        }
        scl.PlayForward();

        while (Input.GetMouseButton(0))
        {
            yield return null;
        }
        scl.PlayReverse();
    }

    private void OnDestroy()
    {
        // Releases the textures that LoadResource loaded as a group.
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
        _loadedResourceList = null;
    }
}
