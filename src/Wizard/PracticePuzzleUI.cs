/*
 * Drives the practice puzzle selection screen. onFirstStart sets up the footer and top bar and
 * fetches the puzzle group list from the server. It then preloads the character, background,
 * button effect and plate textures before building the scroll view, scrolling to the previously
 * played group and marking it selected. _selectData is the shared selection: plate clicks change
 * it, UpdateSelectCursor mirrors it onto visible plates, and the decide button sends its GroupdId
 * to request the quest list, preloads that list's assets and opens a dialog that starts the
 * battle. _loadFileList owns the preloaded asset group, which OnDestroy releases.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// お試し「ナゾナゾ」画面
    /// </summary>
    public class PracticePuzzleUI : UIBase
    {
        /// <summary>
        /// 無効なグループID
        /// </summary>
        private const int INVALID_GROUP_ID = 0;

        /// <summary>
        /// LoadするテクスチャのPath
        /// </summary>
        private const string BG_TEXTURE_PATH = "bg_puzzle";
        /// <summary>
        /// Formatted with "00", which pads only ids shorter than two digits, so this id yields the
        /// name "3704".
        /// </summary>
        private const int CHARACTER_ID = 3704;

        /// <summary>
        /// Every path preloaded by LoadResource. It is also handed to the button effect as its
        /// unload list, and the whole group is released in OnDestroy.
        /// </summary>
        private List<string> _loadFileList = new List<string>();

        [SerializeField]
        private UITexture _character;

        [SerializeField]
        private SimpleScrollViewUI _puzzleListScrollView;

        [SerializeField]
        private UIButton _decideButton;

        [SerializeField]
        private UIButton _missionButton;

        [SerializeField]
        private UITexture _backGround;

        [SerializeField]
        private GameObject _puzzleMissionDialogPrefab;

        //　サーバーから取得するナゾナゾのデータのリスト
        private List<PracticePuzzleData> _puzzleListData;
        /// <summary>
        /// Null until the list arrives with at least one entry; plates are matched against it by
        /// reference, not by GroupdId.
        /// </summary>
        private PracticePuzzleData _selectData;
        
        /// <summary>
        /// マイページ以外のシーンに遷移するときに呼び出す
        /// </summary>
        public static void ClearInMyPageScene()
        {
            //　前回遊んだグループIDを無効化する
            GameMgr.GetIns().GetDataMgr().PracticePuzzleGroupId = INVALID_GROUP_ID;
        } 

        /// <summary>
        /// Setup runs in two phases: synchronous UI wiring first, then everything that needs the
        /// server list and loaded assets inside the nested callbacks.
        /// </summary>
        public override void onFirstStart()
        {
            base.onFirstStart();


            // ナゾナゾのお知らせを非表示にする
            Data.MyPageNotifications.data.IsPracticePuzzleBadgeEnable = false;

            //　ソロプレイタブ（お試し）に切り替える
            UIManager.GetInstance().ShowFooterMenu(true);
            // Runs after the puzzle badge flag is cleared above, so the solo badge refresh sees
            // the cleared flag.
            UIManager.GetInstance()._Footer.UpdateCurrentIndex((int)UIFooterMenu.FooterTab.SOLO);
            UIManager.GetInstance()._Footer.UpdateSoloPlayBadgeIcon();

            InitializeTopBar();

            // 決定ボタン
            UIEventListener.Get(_decideButton.gameObject).onClick = (GameObject g) =>
            {
                OnClickDecideButton();
            };
            // ミッション一覧ボタン
            UIEventListener.Get(_missionButton.gameObject).onClick = (GameObject g) =>
            {
                OnClickMissionButton();
            };


            // ナゾナゾの情報を取得する
            PracticePuzzleInfoTask task = new PracticePuzzleInfoTask();
            StartCoroutine(Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode resultCode) =>
            {
                // ナゾナゾの情報をスクロールビューに表示する
                _puzzleListData = task.PuzzleDataList;

                // The list is stored before LoadResource runs, because LoadResource iterates
                // _puzzleListData to collect one texture path per plate.
                LoadResource(() =>
                {
                    InitializeCharacterTexture();
                    InitializeBackGround();
                    InitializeButtonEffect();

                    // If the view fills plates during this call, _selectData is still null at that
                    // point, so no plate is marked yet; the UpdateSelectCursor call below marks
                    // the default plate.
                    _puzzleListScrollView.CreateScrollView(_puzzleListData.Count, InitializePlate);

                    //　前回のスクロール位置を調べて、プレートの位置を表示する
                    if (_puzzleListData.Count > 0)
                    {
                        // Example: if the stored group id matches the entry at position 2, index 2
                        // is centered and selected; a cleared id of 0, or an id no longer listed,
                        // falls back to index 0.
                        int defaultIndex = GetDefaultScrollIndex(_puzzleListData);
                        _puzzleListScrollView.MovePlateByIndex(defaultIndex, SimpleScrollViewUI.VerticalMovement.Center, false);
                        _selectData = _puzzleListData[defaultIndex];
                        UpdateSelectCursor(_selectData);
                    }

                    // Called even when the list is empty, in which case there is no selection and
                    // the decide button does nothing.
                    UIManager.GetInstance().OnReadyViewScene(true, null, null);
                });
            }, null, null, true, false, true, true));
        }

        /// <summary>
        /// 前回スクロールした位置から、スクロールビューに初期表示するインデックスを取得する
        /// グループIDがゼロ、もしくはリストに見つからない場合は０を返す
        /// </summary>
        private int GetDefaultScrollIndex(List<PracticePuzzleData> list) {
            for (int i = 0; i < list.Count;i++) {
                // Linear scan that returns the first match, so if group ids repeat the earliest
                // entry wins.
                if (list[i].GroupdId == GameMgr.GetIns().GetDataMgr().PracticePuzzleGroupId) {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// オブジェクトが破棄された時
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // アセットバンドルの解放
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
            // Cleared after release so the list holds no paths to assets that are already
            // unloaded.
            _loadFileList.Clear();
        }

        /// <summary>
        /// LoadしたいリソースをLoadする
        /// </summary>
        private void LoadResource(System.Action onFinish)
        {
            // Paths are built with isFetch false for the group load; the Initialize methods build
            // the same paths with isFetch true to get the loaded objects.
            _loadFileList.Add(GetCharacterTexturePath(false));
            _loadFileList.Add(GetBackGroundTexturePath(false));
            // This name must match EffectName in InitializeButtonEffect, or the effect would be
            // created from an asset outside this group.
            _loadFileList.Add(Toolbox.ResourcesManager.GetAssetTypePath("cmn_ui_btn_1", ResourcesManager.AssetLoadPathType.Effect2D, false));

            foreach (var puzzleData in _puzzleListData)
            {
                _loadFileList.Add(PracticePuzzlePlate.GetPlateTexturePath(puzzleData, false));
            }
            // onFinish runs only after the whole group finishes loading, which is when the
            // Initialize methods and the scroll view build are run.
            StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadFileList, () =>
            {
                onFinish.Call();
            }, true));
        }

        private string GetBackGroundTexturePath(bool isFetch)
        {
            return Toolbox.ResourcesManager.GetAssetTypePath(BG_TEXTURE_PATH, ResourcesManager.AssetLoadPathType.Background, isFetch);
        }
        private void InitializeButtonEffect()
        {
            // InitActive false creates the effect inactive, and it is switched on right after
            // creation; UnloadAssetList is the same list object as _loadFileList.
            var param = new Effect2dCreateParam
            {
                Parent = _decideButton.gameObject,
                EffectName = "cmn_ui_btn_1",
                ColorCode = eColorCodeId.DECISION_BTN_2_COLOR,
                InitActive = false,
                UnloadAssetList = _loadFileList,
            };

            GameObject obj = EffectUtility.CreateEffect2D(param);

            obj.SetActive(true);
        }

        private void InitializePlate(int index, GameObject plateObject)
        {
            // isSelected compares the entry with _selectData by reference, so a plate refilled
            // while scrolling shows the cursor only for the selected entry.
            plateObject.GetComponent<PracticePuzzlePlate>().UpdateView(_puzzleListData[index], OnSelectPuzzle, _puzzleListData[index] == _selectData);
        }

        private void InitializeBackGround()
        {
            var tex = Toolbox.ResourcesManager.LoadObject<Texture>(GetBackGroundTexturePath(true), true, false);
            _backGround.mainTexture = tex;
        }

        private void OnSelectPuzzle(PracticePuzzleData data) {
            // Only changes the selection; nothing is requested from the server until the decide
            // button is pressed.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            _selectData = data;
            UpdateSelectCursor(data);
        }

        private void UpdateSelectCursor(PracticePuzzleData selectData) {
            //　プレートのカーソルを更新する
            List<GameObject>plateList = _puzzleListScrollView.ActivePlateList;
            for (int i = 0; i < plateList.Count;i++) {
                PracticePuzzlePlate plate = plateList[i].GetComponent<PracticePuzzlePlate>();
                plate.UpdateSelectSpriteVisible(plate.PuzzleData == selectData);
            }
        }


        private string GetCharacterTexturePath(bool isFetch)
        {
            return Toolbox.ResourcesManager.GetAssetTypePath(CHARACTER_ID.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBase, isFetch);
        }

        private void InitializeCharacterTexture()
        {
            _character.mainTexture = Toolbox.ResourcesManager.LoadObject(GetCharacterTexturePath(true), true, false) as Texture;
        }

        private void InitializeTopBar()
        {
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = (int)MyPageMenu.MenuType.PRACTICE_SELECT;
            param.IsCutCardMotion = true;
            // The top bar's back action goes to the MyPage practice type selection once the view
            // change finishes.
            param.OnFinishChangeView = () => {
                MyPageMenu.Instance.GoToPracticeTypeSelect();
            };

            string title = Data.SystemText.Get("Mission_0095");

            TopBar topBar = UIManager.GetInstance().CreateTopBar(gameObject, title, UIManager.ViewScene.MyPage, false, param, false);
            // Moves the top bar onto the layer named FrontUI.
            topBar.gameObject.layer = LayerMask.NameToLayer("FrontUI");
        }

        /// <summary>
        /// ナゾナゾリストを取得するリクエストを送信する
        /// </summary>
        private void OnClickDecideButton()
        {
            // Returns without a sound or request when the list was empty or has not loaded yet.
            if (_selectData == null) {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            PracticePuzzleListTask task = new PracticePuzzleListTask();
            task.SetParameter(_selectData.GroupdId);
            StartCoroutine(Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode resultCode) =>
            {
                // The dialog's assets come from the response and are loaded as their own group,
                // separate from _loadFileList, with a center loading indicator shown until they
                // are ready.
                var loadList = PuzzleQuestSelectDialog.CollectResourcePath(task.PuzzleQuestInfo.DisplayDatas);
                // ナゾナゾの情報が出来たのでダイアログを開く
                UIManager.GetInstance().createInSceneCenterLoading(false);

                StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList, () =>
                {
                    UIManager.GetInstance().closeInSceneCenterLoading();

                    var dialog = PuzzleQuestSelectDialog.CreateDialog(task.PuzzleQuestInfo, (PuzzleQuestData puzzleData, int difficulty) =>
                    {
                        // _selectData is read when the dialog's callback fires, not when the
                        // request was sent.
                        StartBattle(_selectData.GroupdId, puzzleData, difficulty);
                    });

                    // The dialog's asset group is released when the dialog closes, whether or not
                    // a battle was started.
                    dialog.OnClose = () =>
                    {
                        Toolbox.ResourcesManager.RemoveAssetGroup(loadList);
                    };
                }, true));

            }, null, null, true, false, true, true));
        }

        /// <summary>
        /// Public and static, so it can be called without an instance; the practice battle data is
        /// stored before the scene change is requested.
        /// </summary>
        public static void StartBattle(int groupId, PuzzleQuestData data, int difficulty)
        {
            PuzzleUtil.SetPracticePuzzleData(groupId, data, difficulty, DataMgr.BattleType.Practice);
            PuzzleUtil.ChangeSceneToPracticePuzzle(data);
        }

        /// <summary>
        /// ミッション一覧のリクエストを送信する
        /// </summary>
        private void OnClickMissionButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            PracticePuzzleMissionListTask puzzleMissionTask = new PracticePuzzleMissionListTask();
            StartCoroutine(Toolbox.NetworkManager.Connect(puzzleMissionTask, (Cute.NetworkTask.ResultCode resultCode) =>
            {
                // The mission dialog is built from the response using the serialized prefab.
                PracticePuzzleMissionDialog.Create(puzzleMissionTask.MissionData, _puzzleMissionDialogPrefab);
            }, null, null, true, false, true, true));
        }
    }
}
