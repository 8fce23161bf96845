/*
 * Builds a vertical flow chart of story chapters: one row object per chapter row, each holding
 * chapter nodes at fixed horizontal slots, with filler rows and empty-slot colliders between them,
 * plus the lines that join each node to the next row. InitCoroutine drives the whole build in a
 * fixed order: it loads textures and effects, creates rows and nodes from the displayable
 * chapters, maps each branch chapter to the nearest non-branch chapters above and below it, and
 * then sets line shapes before the grid is laid out. Two static fields, the widest row size and
 * the branch dictionary, are shared by the static layout helpers, so they must be set before those
 * helpers run. After setup, the NGUI centering callback moves focus between nodes, a click on the
 * focused node reports a selection, and the entrance and clear animations are handed the created
 * nodes and effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; the static using inside the namespace gives the manager)

namespace Wizard.Story.ChapterSelection.FlowChart
{
	using static Cute.Toolbox;
    /// <summary>
    /// チャプターのフローチャートを表示するビューの制御 (チャプター選択と連結)
    /// </summary>
    public class ChapterObjectView : MonoBehaviour
    {
        #region 定数
        // row 数の最大数を定める
        static int _maxSameRowChapterNum = 0;

        // 次の <see cref="ChapterObject"/> につなげる線を作る為に使うテクスチャ名のリスト
        private readonly List<string> LINE_TEXTURE_NAME_LIST = new List<string>()
        {
            "line_chapter_I_frame",
            "line_chapter_I_on"
        };

        // 分岐がある場合の次の <see cref="ChapterObject"/> につなげる線を作る為に使うテクスチャ名のリスト
        private readonly List<string> LINE_TEXTURE_HAS_BRANCH_NAME_LIST = new List<string>()
        {
            "line_chapter_leftcorner_frame",
            "line_chapter_leftcorner_on",
            "line_chapter_rightcorner_frame",
            "line_chapter_rightcorner_on",
            "line_chapter_X_frame",
            "line_chapter_X_on"
        };

        // オブジェクト基本名
        private static readonly string CHAPTER_OBJECT_BASE_NAME = "Chapter ";

        // フォーカスエフェクトのプレハブ名
        private static readonly string FOCUS_EFFECT_NAME = "scn_chapterselect_icon_1";

        // 解放エフェクトのプレハブ名
        private static readonly string UNLOCK_EFFECT_NAME = "cmn_ui_unlock_1";

        // Centering の即時移動用 SpringStrength
        private static readonly int INSTANTLY_CENTER_ON_SPRING_STRENGTH = 1000;
        #endregion // 定数

        #region private メンバ変数
        /// <summary>
        /// Parent of every row object created by CreateChapterObjects; its Reposition call lays the
        /// rows out once they all exist.
        /// </summary>
        [SerializeField]
        private UIGrid _grid;
        /// <summary>
        /// Enabled only when more than one chapter is released; its movement mode depends on
        /// whether any row holds several chapters.
        /// </summary>
        [SerializeField]
        private UIScrollView _scrollView;
        /// <summary>
        /// Its onCenter callback drives focus changes, and CenterOn swaps its springStrength for a
        /// single call.
        /// </summary>
        [SerializeField]
        private UICenterOnChild _centerOnChild;
        /// <summary>
        /// Instantiated once for each displayed chapter, under that chapter's row object.
        /// </summary>
        [SerializeField]
        private ChapterObject _chapterObjectPrefab;
        /// <summary>
        /// Receives this view, every created node and the node to focus when
        /// PrepareEntranceAnimation runs.
        /// </summary>
        [SerializeField]
        private ChapterObjectViewEntranceAnimation _entranceAnimation;
        /// <summary>
        /// Receives the cleared, next and simultaneous nodes that are resolved from a
        /// ClearAnimationInfo.
        /// </summary>
        [SerializeField]
        private ChapterObjectViewClearAnimation _clearAnimation;
        /// <summary>
        /// Template for every row, including the filler rows placed between non-adjacent row
        /// numbers.
        /// </summary>
        [SerializeField]
        private GameObject _rowParentObject;
        /// <summary>
        /// Template for colliders in unused slots; its own localPosition.x is the base x for every
        /// copy.
        /// </summary>
        [SerializeField]
        private GameObject _emptySpaceColliderObject;

        /// <summary>
        /// One entry per displayed chapter, filled row by row in descending row-number order; null
        /// until InitCoroutine has created the nodes.
        /// </summary>
        private ChapterObject[] _chapterObjects;

        /// <summary>
        /// Captured once, right after the nodes are created, including inactive children; colliders
        /// added later are not in this array.
        /// </summary>
        private BoxCollider[] _allColliders;

        // フォーカスしているオブジェクト
        private ChapterObject _focusedChapterObject;

        // フォーカスエフェクトのオブジェクト
        private GameObject _focusEffect;

        // 解放エフェクトのオブジェクト
        private GameObject _unlockEffect;

        // フォーカスが変わったときに呼び出すコールバック
        private Action<StoryChapterData> _focusChangeCallback;

        // ノードが選択されたときに呼び出すコールバック
        private Action<StoryChapterData> _chapterSelectCallback;

        // CenterOn 使用中の場合は true に設定する
        private bool _isUsedCenterOn;

        /// <summary>
        /// Every asset path whose load completed, collected by the load callbacks so that OnDestroy
        /// can release them as one group.
        /// </summary>
        private readonly List<string> _loadedAssets = new List<string>();

        // 全チャプター情報
        private IReadOnlyList<StoryChapterData> _allChapterDatas;

        // 解放チャプター情報
        private string[] _unlockedSelections;

        // 更新前解放チャプター情報
        private string[] _beforeUnlockedSelections;

        // 分岐ノードの始まりと終わりを保存しておくディクショナリ
        private static Dictionary<string, List<StoryChapterData>> _branchNodeStartAndEndDict =
            new Dictionary<string, List<StoryChapterData>>();
        #endregion // private メンバ変数

        #region MonoBehaviour
        /// <summary>
        /// 消滅時の処理
        /// </summary>
        void OnDestroy()
        {
            // Releases every asset group recorded while the view was alive.
            UnloadAssets();
        }

        /// <summary>
        /// Clearing the list after removal keeps a second call from removing the same paths again.
        /// </summary>
        private void UnloadAssets()
        {
            ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }
        #endregion // MonoBehaviour

        #region メソッド
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="releasedChapterDatas">解放済み: StoryChapterData[]</param>
        /// <param name="allChapterDatas">全部: StoryChapterData[]</param>
        /// <param name="chapterTitleGetFunc">チャプタータイトル取得関数</param>
        /// <param name="focusChangeCallback">フォーカスが変わったときに呼び出すコールバック</param>
        /// <param name="chapterSelectCallback">ノードが選択されたときに呼び出すコール</param>
        /// <param name="titlePanel">タイトルパネル</param>
        /// <param name="beforeUnlockedSelections">前回解放されていたチャプター一覧</param>
        /// <param name="unlockedSelections">解放チャプター一覧</param>
        /// <param name="topBar">トップバー</param>
        /// <param name="finishCallback">完了コールバック</param>
        public IEnumerator InitCoroutine(
            IReadOnlyList<StoryChapterData> releasedChapterDatas,
            IReadOnlyList<StoryChapterData> allChapterDatas,
            Func<string, string> chapterTitleGetFunc,
            Action<StoryChapterData> focusChangeCallback,
            Action<StoryChapterData> chapterSelectCallback,
            TitlePanelBase titlePanel,
            string[] beforeUnlockedSelections,
            string[] unlockedSelections,
            TopBar topBar,
            Action finishCallback)
        {
            // The fields must be assigned first, because GetDisplayChapters and the line
            // calculations read _allChapterDatas and the selection arrays instead of their
            // parameters.
            _focusChangeCallback = focusChangeCallback;
            _chapterSelectCallback = chapterSelectCallback;
            _allChapterDatas = allChapterDatas;
            _beforeUnlockedSelections = beforeUnlockedSelections;
            _unlockedSelections = unlockedSelections;

            // エントランスで表示するチャプター情報
            var displayChapters = GetDisplayChapters(allChapterDatas);

            // チャプタータイトル背景画像ロード
            var chapterHeaderPaths = displayChapters
                .Select(x => GetChapterHeaderTexturePath(x.ChapterButtonBgId, false))
                .Distinct()
                .ToList();
            // Each load callback records its paths only after that load completes, so UnloadAssets
            // releases only paths that were actually loaded.
            yield return ResourcesManager.LoadAssetGroupAsync(
                chapterHeaderPaths,
                () => _loadedAssets.AddRange(chapterHeaderPaths));

            // ロードする Texture のパスを取得
            var flowChartTexturePaths = LINE_TEXTURE_NAME_LIST.Select(x => GetFlowChatLineTexturePath(x)).ToList();

            // flowChart の画像を統合して読み込む
            // NOTICE: 分岐が発生しないチャプターの場合は分岐ありの画像を読み込む必要がないため別途読み込む
            yield return ResourcesManager.LoadAssetGroupAsync(
                flowChartTexturePaths,
                () => _loadedAssets.AddRange(flowChartTexturePaths));

            // エフェクトを取得して非表示で作成
            yield return EffectMgr.LoadAndInstantiate2dEffectCoroutine(
                FOCUS_EFFECT_NAME,
                (createdEffect, loadedAssets) =>
                {
                    // The effect comes back hidden and is reused for every focus change and for
                    // the animations.
                    _focusEffect = createdEffect;
                    _loadedAssets.AddRange(loadedAssets);
                });

            // エフェクトを取得して非表示で作成
            yield return EffectMgr.LoadAndInstantiate2dEffectCoroutine(
                UNLOCK_EFFECT_NAME,
                (createdEffect, loadedAssets) =>
                {
                    _unlockEffect = createdEffect;
                    _loadedAssets.AddRange(loadedAssets);
                });

            // With a single released chapter there is nothing to scroll to, so dragging is turned
            // off.
            _scrollView.enabled = releasedChapterDatas.Count > 1;

            // UICenterOnChild にコールバックを登録
            _centerOnChild.onCenter = go =>
            {
                OnCenterChapterObject(go);
            };

            // This must be set before CreateChapterObjects, since the static layout helpers read
            // it to place every slot. For example, rows holding 1, 3 and 1 released chapters give
            // 3.
            _maxSameRowChapterNum = CalcMaxSameRowChapterNum(releasedChapterDatas);
            if (_maxSameRowChapterNum > 1)
            {
                // A row with several chapters needs free panel movement while still scrolling only
                // vertically; that is also the only case where the corner and cross line textures
                // are loaded.
                _scrollView.movement = UIScrollView.Movement.Unrestricted;
                _scrollView.IsScrollYAxisOnly = true;
                topBar.SetTitleSpriteColliderEnabled(true);
                var charaInfoPanel = titlePanel as CharaInfoPanel;
                if (charaInfoPanel != null)
                {
                    charaInfoPanel.SetTextureBoxColliderActive(true);
                }

                // ロードする Texture のパスを取得
                var flowChartHasBranchTexturePaths = LINE_TEXTURE_HAS_BRANCH_NAME_LIST.Select(x => GetFlowChatLineTexturePath(x)).ToList();
                yield return ResourcesManager.LoadAssetGroupAsync(
                    flowChartHasBranchTexturePaths,
                    () => _loadedAssets.AddRange(flowChartHasBranchTexturePaths)); // IMPORTANT: メモリ管理の為の処理
            }
            else
            {
                _scrollView.movement = UIScrollView.Movement.Vertical;
                _scrollView.IsScrollYAxisOnly = false;
            }

            // <see cref="ChapterObject"> を作成して初期化
            _chapterObjects = CreateChapterObjects(
                _grid.gameObject,
                _chapterObjectPrefab,
                displayChapters,
                chapterTitleGetFunc,
                _rowParentObject,
                _emptySpaceColliderObject,
                OnClickChapterObject
            );

            // Collected only after the rows, nodes and empty-slot colliders exist, so
            // SetAllCollidersEnable covers all of them.
            _allColliders = gameObject.GetComponentsInChildren<BoxCollider>(true) as BoxCollider[];

            // 分岐ノードの始まりと終わりを計算
            CalcBranchNodeStartAndEnd();

            // 接続線を設定
            SetConnectionLines();

            // グリッドを再配置
            _grid.Reposition();

            // The title marquee widths are updated one frame after the grid is repositioned.
            yield return null;

            // 1 フレーム待ってからタイトルのマーキー幅を更新
            foreach (var chapterObject in _chapterObjects)
            {
                chapterObject.UpdateChapterTitleMarqueeWidth();
            }

            // A further frame passes before every node is switched to its unfocused appearance and
            // the caller is notified.
            yield return null;

            // フォーカスオフ状態の UI に切り替え
            foreach (var chapterObject in _chapterObjects)
            {
                chapterObject.SetFocusOffUi();
            }

            finishCallback.Call();
        }

        /// <summary>
        /// 同じ段の <see cref="StoryChapterData"> の数の最大値を計算する
        /// </summary>
        /// <param name="chapterDatas">チャプター情報一覧</param>
        private int CalcMaxSameRowChapterNum(IReadOnlyList<StoryChapterData> chapterDatas)
        {
            // Counts, for each chapter, how many chapters share its row and keeps the largest; an
            // empty list gives 0. For example, rows 1, 2, 2, 2, 3 give 3.
            var maxSameRowChapterNum = 0;
            for (int i = 0; i < chapterDatas.Count(); i++)
            {
                maxSameRowChapterNum =
                    Mathf.Max(chapterDatas.Where(x => x.ChapterRowNum == chapterDatas[i].ChapterRowNum).Count(),
                              maxSameRowChapterNum);
            }
            return maxSameRowChapterNum;
        }

        /// <summary>
        /// エントランスで見せるステップ情報を取得
        /// </summary>
        /// <param name="allChapterDatas">全部: StoryChapterData[]</param>
        /// <return>ChapterObjectViewに表示するstep: StoryChapterData[]</return>
        private IReadOnlyList<StoryChapterData> GetDisplayChapters(IReadOnlyList<StoryChapterData> allChapterDatas)
        {
            // Released chapters always appear. An unreleased branch chapter appears only if the
            // first non-branch chapter found in a higher row is released, and in that case it is
            // flagged as not-released-but-displayed.
            var returnDatas = new List<StoryChapterData>();
            foreach (var chapter in allChapterDatas)
            {
                if (chapter.IsReleased)
                {
                    returnDatas.Add(chapter);
                }
                else if (chapter.IsBranchChapter)
                {
                    // The number of distinct row numbers is the upper bound of the upward scan.
                    // With rows 1 to 5 and a branch in row 3, rows 4 and 5 are checked.
                    var allPos = _allChapterDatas.Select(x => x.ChapterRowNum).Distinct().ToList();
                    StoryChapterData releasedNotBranchChapterData = null;
                    for (int i = chapter.ChapterRowNum + 1; i <= allPos.Count; i++)
                    {
                        if (_allChapterDatas.Any(x => x.ChapterRowNum == i && string.IsNullOrEmpty(x.SelectionDisplayPosition)))
                        {
                            releasedNotBranchChapterData = _allChapterDatas.Where(x => x.ChapterRowNum == i && string.IsNullOrEmpty(x.SelectionDisplayPosition)).FirstOrDefault();
                            break;
                        }
                    }
                    // The null-conditional compare treats "no non-branch chapter found" the same
                    // as "not released".
                    if (releasedNotBranchChapterData?.IsReleased == true)
                    {
                        // This flag later stops SetConnectionLines from giving the chapter its own
                        // outgoing line.
                        chapter.IsNotReleasedDisplayChapter = true;
                        returnDatas.Add(chapter);
                    }
                }
            }
            // Descending order groups each row's chapters together and puts the highest row number
            // first, which CreateChapterObjects relies on when it measures gaps between rows.
            return returnDatas.OrderByDescending(x => x.ChapterRowNum).ToArray();
        }

        /// <summary>
        /// <see cref="ChapterObject"> を作成して初期化する
        /// </summary>
        /// <param name="parent">親 <see cref="GameObject"></param>
        /// <param name="prefab"><see cref="ChapterObject"> のプレハブ</param>
        /// <param name="displayChapters">ChapterObjectViewに表示するstep: StoryChapterData[]</param>
        /// <return><see cref="ChapterObject"> の配列</param>
        private static ChapterObject[] CreateChapterObjects(
            GameObject parent,
            ChapterObject prefab,
            IReadOnlyList<StoryChapterData> displayChapters,
            Func<string, string> chapterTitleGetFunc,
            GameObject rowObj,
            GameObject emptySpaceColliderObject,
            Action<ChapterObject> clickCallback)
        {
            // The number of distinct displayed rows; the row objects are named by counting down
            // from this value.
            var displayPos = displayChapters.Select(x => x.ChapterRowNum).Distinct().ToList();
            displayPos.Sort();
            // Distinct, unsorted slots used by displayed branch chapters; each one starts out as
            // an empty slot in every row. int.Parse throws on a non-numeric slot.
            var maxDisplayPosArray =
                displayChapters.Where(x => !string.IsNullOrEmpty(x.SelectionDisplayPosition))
                    .Select(x => int.Parse(x.SelectionDisplayPosition))
                    .Distinct().ToList();

            var maxDisplayPosCount = displayChapters.Count;
            var rowObjectCount = displayPos.Count;

            // Sized to the number of displayed chapters, and parentCounter fills it in creation
            // order, so every chapter gets exactly one node.
            var chapterObjects = new ChapterObject[maxDisplayPosCount];
            int parentCounter = 0;
            int emptySpaceNum = 0;
            List<int> rowNumList = new List<int>();

            for (int i = 0; i < maxDisplayPosCount; i++)
            {
                // The loop runs once per chapter, but only the first chapter of each row builds
                // that row; later chapters of the same row are skipped here.
                if (!rowNumList.Contains(displayChapters[i].ChapterRowNum))
                {
                    // Because rows arrive in descending order, this is the previous row number
                    // minus the current one. For example, 7 then 4 gives 3, so two filler rows
                    // stand in for rows 6 and 5.
                    var rowDiff = rowNumList.Count > 0 ? rowNumList.Last() - displayChapters[i].ChapterRowNum : 0;
                    if (rowDiff > 1)
                    {
                        CreateEmptyRowObjects(
                            maxDisplayPosArray,
                            rowDiff,
                            parent,
                            rowObj,
                            rowObjectCount,
                            emptySpaceColliderObject,
                            ref emptySpaceNum);
                    }
                    rowNumList.Add(displayChapters[i].ChapterRowNum);
                    var rowInstance = NGUITools.AddChild(parent, rowObj.gameObject);
                    rowInstance.SetActive(true);
                    // The shared emptySpaceNum counter is also advanced by the filler rows, so the
                    // names keep counting down across real and filler rows alike.
                    rowInstance.name = string.Format("{0}{1}", CHAPTER_OBJECT_BASE_NAME, rowObjectCount - emptySpaceNum);
                    emptySpaceNum++;

                    var rowChapters = displayChapters.Where(x => x.ChapterRowNum == displayChapters[i].ChapterRowNum).ToList();
                    var rowObjCount = rowChapters.Count;
                    // This is a fresh copy for each row, so removing occupied slots from it does
                    // not affect other rows.
                    var emptyDisplayPosList = new List<int>();
                    foreach (var pos in maxDisplayPosArray)
                    {
                        emptyDisplayPosList.Add(pos);
                    }
                    // After the loop this holds the last node created in the row; it becomes the
                    // centering target of the row's empty slots.
                    Transform target = null;
                    for (var j = 0; j < rowObjCount; j++)
                    {
                        var chapterObject = chapterObjects[parentCounter] =
                            NGUITools.AddChild(rowInstance, prefab.gameObject).GetComponent<ChapterObject>();
                        target = chapterObject.transform;
                        var chapterData = rowChapters[j];
                        parentCounter++;
                        InitChapterObject(chapterObject, chapterData, emptyDisplayPosList, chapterTitleGetFunc, clickCallback);
                    }
                    // Only the first chapter of the row is checked for the branch flag.
                    var isSetCenteringSupporter = IsSetCenteringSupporter(displayChapters, displayChapters[i].ChapterRowNum, displayChapters[i].IsBranchChapter, rowObjCount);
                    SetEmptyColliderObjects(emptyDisplayPosList, rowInstance, emptySpaceColliderObject, isSetCenteringSupporter, target);
                }
            }

            return chapterObjects;
        }

        /// <summary>
        /// <see cref="ChapterObject"> を初期化
        /// </summary>
        /// <param name="chapterObject"><see cref="ChapterObject"></param>
        /// <param name="chapterData"><see cref="StoryChapterData"></param>
        /// <param name="emptyPositionsList">空いているディスプレイ配置位置</param>
        private static void InitChapterObject(
            ChapterObject chapterObject,
            StoryChapterData chapterData,
            List<int> emptyPositionsList,
            Func<string, string> chapterTitleGetFunc,
            Action<ChapterObject> clickCallback)
        {
            // This is the same header path that InitCoroutine preloaded, requested here with
            // isFetch set to true so the texture can be fetched synchronously.
            var textureName = GetChapterHeaderTexturePath(chapterData.ChapterButtonBgId, true);
            var texture = ResourcesManager.LoadObject(textureName, true) as Texture;
            var chapterTitle = chapterTitleGetFunc.Call(chapterData.ChapterId);
            // A chapter without a slot is placed in the middle slot, ceil(max / 2). For example,
            // with a widest row of 3 it takes slot 2, which PosToOffSet turns into offset 0.
            var displayPos = string.IsNullOrEmpty(chapterData.SelectionDisplayPosition) ? (int)Mathf.Ceil(_maxSameRowChapterNum / 2.0f) : int.Parse(chapterData.SelectionDisplayPosition);

            if (emptyPositionsList.Count > 0)
            {
                // Removing the occupied slot leaves only the free slots, which
                // SetEmptyColliderObjects later fills with colliders.
                emptyPositionsList.Remove(displayPos);
            }
            // The x position is the prefab's x plus one node width per slot of offset from the
            // centre; y and z stay as instantiated.
            chapterObject.transform.localPosition = new Vector3(chapterObject.transform.localPosition.x + ChapterObject.OBJECT_WIDTH * PosToOffSet(displayPos, _maxSameRowChapterNum), chapterObject.transform.localPosition.y, chapterObject.transform.localPosition.z);
            // Nodes share their name prefix with the row objects, which OnCenterChapterObject
            // relies on when it maps a centered object back to a node.
            chapterObject.name = CHAPTER_OBJECT_BASE_NAME + chapterData.ChapterId;
            // A chapter without a selection text id gets null rather than a looked-up string.
            var selectionText = string.IsNullOrEmpty(chapterData.SelectionTextId) ? null : Data.SystemText.Get(chapterData.SelectionTextId);
            chapterObject.Init(chapterData, texture, chapterTitle, selectionText, clickCallback);
        }

        /// <summary>
        /// <see cref="ChapterCenteringSupporter"> を設定するかどうか
        /// </summary>
        /// <param name="displayChapters">表示する <see cref="StoryChapterData">一覧</param>
        /// <param name="currRow">現在の row</param>
        /// <param name="isBranchChapter">分岐の可能性があるか</param>
        /// <param name="currRowObjectCount">現在の row にある <see cref="ChapterObject"> の数</param>
        private static bool IsSetCenteringSupporter(
            IReadOnlyList<StoryChapterData> displayChapters,
            int currRow,
            bool isBranchChapter,
            int currRowObjectCount)
        {
            // Branch rows never get a supporter. A non-branch row gets one only when it holds a
            // single chapter and the row directly above or below holds more than one.
            if (isBranchChapter)
            {
                return false;
            }

            var currCount = currRowObjectCount;
            var nextRowChapterCount = displayChapters.Where(x => x.ChapterRowNum == currRow + 1).Count();
            var prevRowChapterCount = displayChapters.Where(x => x.ChapterRowNum == currRow - 1).Count();

            if (currCount == 1)
            {
                if (nextRowChapterCount > 1 || prevRowChapterCount > 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 作ったObjectごとに、空いている箇所にEmptyObjectを作る
        /// </summary>
        /// <param name="emptyPositionsList">空いているポジションのリスト</param>
        /// <param name="rowObjParent">rowObjの親</param>
        /// <param name="emptySpaceColliderObject">渡された空いている箇所の判定を作るObjectのPrefab</param>
        /// <param name="isSetCenteringSupporter"><see cref="ChapterCenteringSupporter"> を設定するかどうか</param>
        /// <param name="target"><see cref="ChapterCenteringSupporter"> の TargetTransform</param>
        private static void SetEmptyColliderObjects(
            List<int> emptyPositionsList,
            GameObject rowObjParent,
            GameObject emptySpaceColliderObject,
            bool isSetCenteringSupporter,
            Transform target)
        {
            // One collider is created for each slot in the row that has no chapter, placed the
            // same way as a node would be.
            foreach (var noChapterDisplayPos in emptyPositionsList)
            {
                var emptyColObj = NGUITools.AddChild(rowObjParent, emptySpaceColliderObject.gameObject);
                emptyColObj.SetActive(true);
                // The base x comes from the template, not from the new instance, so every copy is
                // offset from the same origin.
                emptyColObj.transform.localPosition = new Vector3(emptySpaceColliderObject.transform.localPosition.x + ChapterObject.OBJECT_WIDTH * PosToOffSet(noChapterDisplayPos, _maxSameRowChapterNum), emptyColObj.transform.localPosition.y, emptyColObj.transform.localPosition.z);
                if (isSetCenteringSupporter)
                {
                    // The supporter points at the row's node, so centering on an empty slot can be
                    // mapped to that node.
                    var centeringSupporter = emptyColObj.AddComponent<ChapterObjectCenteringSupporter>();
                    centeringSupporter._targetTransform = target;
                }
            }
        }

        /// <summary>
        /// ポジションから、座標へ変換
        /// </summary>
        /// <param name="pos">ディスプレイ配置位置</param>
        /// <param name="posNum ">ディスプレイ配置位置の個数</param>
        /// <return>変換された座標</param>
        private static float PosToOffSet(int pos, int posNum)
        {
            // Only the parity of posNum is read; the offset itself always uses the shared
            // _maxSameRowChapterNum, and every caller passes that value anyway.
            float posX = 0;
            if (posNum % 2 != 0)
            {
                // For an odd width the middle slot is ceil(width / 2). With a width of 3, slot 1
                // maps to -1, slot 2 to 0 and slot 3 to 1.
                posX = pos - (int)Mathf.Ceil(_maxSameRowChapterNum / 2.0f);
            }
            else
            {
                // For an even width the centre lies between the two middle slots. For example, with
                // a width of 4, (4 + 1) / 2 = 2.5, so slot 1 maps to -1.5 and slot 4 maps to 1.5.
                posX = pos - (_maxSameRowChapterNum + 1) / 2.0f;
            }
            return posX;
        }

        /// <summary>
        /// 空いているChapterObjectRowを作ってオフセット調整する
        /// </summary>
        /// <param name="displayPosList">ディスプレイ配置位置のリスト</param>
        /// <param name="rowDiff">間の行数</param>
        /// <param name="parent">ChapterRowの親</param>
        /// <param name="rowObj">作るRowのゲームオブジェクト</param>
        /// <param name="rowNumMax">rowNumの最大</param>
        /// <param name="emptySpaceColliderObject">空いている箇所の判定を作るObjectのPrefab</param>
        /// <param name="rowCounter">Rowのカウンター</param>
        private static void CreateEmptyRowObjects(
            List<int> displayPosList,
            int rowDiff,
            GameObject parent,
            GameObject rowObj,
            int rowNumMax,
            GameObject emptySpaceColliderObject,
            ref int rowCounter)
        {
            // A gap of rowDiff between row numbers needs rowDiff - 1 filler rows, each filled
            // entirely with empty-slot colliders.
            for (var i = 0; i < rowDiff - 1; i++)
            {
                var rowInstance = NGUITools.AddChild(parent, rowObj.gameObject);
                rowInstance.SetActive(true);
                // Advancing the counter passed by ref keeps the names of later real rows counting
                // down past these fillers.
                rowInstance.name = string.Format("{0}{1}", CHAPTER_OBJECT_BASE_NAME, rowNumMax - rowCounter);
                rowCounter++;
                foreach (var displayPos in displayPosList)
                {
                    var emptyColObj = NGUITools.AddChild(rowInstance, emptySpaceColliderObject.gameObject);
                    emptyColObj.SetActive(true);
                    emptyColObj.transform.localPosition = new Vector3(emptySpaceColliderObject.transform.localPosition.x + ChapterObject.OBJECT_WIDTH * PosToOffSet(displayPos, _maxSameRowChapterNum), emptyColObj.transform.localPosition.y, emptyColObj.transform.localPosition.z);
                }
            }
        }

        /// <summary>
        /// チャプター id から <see cref="ChapterObject"> を探す
        /// </summary>
        /// <param name="chapterId">チャプター id</param>
        /// <return>チャプター id に対応した <see cref="ChapterObject"></param>
        private ChapterObject FindChapterObject(string chapterId)
        {
            // A null id, for example a missing focus or next chapter, resolves to no node.
            if (chapterId == null)
            {
                return null;
            }
            // Returns null when no displayed node has this id, for instance when the chapter was
            // not displayable.
            return _chapterObjects.FirstOrDefault(x => x.ChapterData.ChapterId == chapterId);
        }

        /// <summary>
        /// チャプター id 群から <see cref="ChapterObject"> を探す
        /// </summary>
        /// <param name="chapterIds">チャプター id 一覧</param>
        /// <return>チャプター id 群に対応した <see cref="ChapterObject"></param>
        private List<ChapterObject> FindChapterObjects(string[] chapterIds)
        {
            // Each id maps to its node or to null, so the result keeps the same length and order
            // as the input.
            if (chapterIds == null)
            {
                return null;
            }
            return chapterIds.Select(x => FindChapterObject(x)).ToList();
        }

        /// <summary>
        /// 分岐ノードの始まりと終わりを計算
        /// </summary>
        private void CalcBranchNodeStartAndEnd()
        {
            // The dictionary is static and shared, so it is emptied before each rebuild.
            _branchNodeStartAndEndDict.Clear();
            var allPositionsList = _allChapterDatas.Select(x => x.ChapterRowNum).Distinct().ToList();
            StoryChapterData startNode = null;
            StoryChapterData endNode = null;


            // Only displayed chapters with a slot value are entered. The start is the first
            // slot-less chapter found in a higher row, and the end is the first found in a lower
            // row, scanning down to row 1.
            foreach (var chapterObject in _chapterObjects)
            {
                var currChapterData = chapterObject.ChapterData;
                if (!string.IsNullOrEmpty(currChapterData.SelectionDisplayPosition))
                {
                    // 分岐ノード開始点
                    for (var i = currChapterData.ChapterRowNum + 1; i <= allPositionsList.Count; i++)
                    {
                        if (_allChapterDatas.Any(x => x.ChapterRowNum == i && string.IsNullOrEmpty(x.SelectionDisplayPosition)))
                        {
                            startNode = _allChapterDatas.Where(x => x.ChapterRowNum == i && string.IsNullOrEmpty(x.SelectionDisplayPosition)).FirstOrDefault();
                            break;
                        }
                    }
                    // 分岐ノード終点
                    for (var i = currChapterData.ChapterRowNum - 1; i > 0; i--)
                    {
                        if (_allChapterDatas.Any(x => x.ChapterRowNum == i && string.IsNullOrEmpty(x.SelectionDisplayPosition)))
                        {
                            endNode = _allChapterDatas.Where(x => x.ChapterRowNum == i && string.IsNullOrEmpty(x.SelectionDisplayPosition)).FirstOrDefault();
                            break;
                        }
                    }
                    // Add throws if two displayed slotted chapters share an id. Index 0 holds the
                    // start node and index 1 the end node, which is the order GetLineInfo reads
                    // them in.
                    _branchNodeStartAndEndDict.Add(currChapterData.ChapterId, new List<StoryChapterData>() { startNode, endNode });
                }
            }
        }

        /// <summary>
        /// <see cref="ChapterObject"> 間のつなぐ線を設定
        /// </summary>
        private void SetConnectionLines()
        {
            // Slots are gathered from all chapters, not just the displayed ones, and sorted so
            // that Min, Max and the middle element identify the top, bottom and centre branches.
            var allPositionsList =
                _allChapterDatas.Where(x => !string.IsNullOrEmpty(x.SelectionDisplayPosition))
                                .Select(x => int.Parse(x.SelectionDisplayPosition))
                                .Distinct()
                                .ToList();
            allPositionsList.Sort();

            foreach (var chapterObject in _chapterObjects)
            {
                var lineInfo = GetLineInfo(chapterObject.ChapterData, allPositionsList);
                // Chapters shown only as unreleased previews get no line info and no outgoing
                // line.
                if (!chapterObject.ChapterData.IsNotReleasedDisplayChapter)
                {
                    chapterObject.SetLineInfo(lineInfo);
                    chapterObject.SetNextConnectionLine(
                        chapterObject.ChapterData,
                        chapterObject.ChapterData.IsExistNextChapter,
                        lineInfo);
                }
            }
        }

        /// <summary>
        /// チャプター情報から、線の情報を取得
        /// </summary>
        private NextChapterLine.NextChapterLineInfo GetLineInfo(StoryChapterData data, List<int> allPositionsList)
        {
            // The default is a single straight line of length 1 at full step length, animated in
            // both parts; the branch and one-to-many cases below override parts of it.
            NextChapterLine.NextChapterLineInfo returnInfo = new NextChapterLine.NextChapterLineInfo(
                NextChapterLine.LineType.StraightLine,
                1,
                new List<bool>(),
                ChapterObject.LineLengthStep.StepMax,
                false,
                false,
                NextChapterLine.LineAnimationType.Both);
            // The single default line counts as locked until this chapter is cleared.
            returnInfo.IsToNextChapterLinesLockedList.Add(data.ClearStatus == StoryChapterData.ChapterClearStatus.NotCleared);
            var sameRowChapters = _allChapterDatas.Where(x => x.ChapterRowNum == data.ChapterRowNum).ToList();
            var nextRowChapters = _allChapterDatas.Where(x => x.ChapterRowNum == data.NextChapterRowNum).ToList();
            // With slots 1, 2 and 3, slot 1 is top, 3 is bottom and 2 is middle; middle can exist
            // only when the slot count is odd.
            var isTop = data.IsBranchChapter && !string.IsNullOrEmpty(data.SelectionDisplayPosition) && int.Parse(data.SelectionDisplayPosition) == allPositionsList.Min();
            var isBottom = data.IsBranchChapter && !string.IsNullOrEmpty(data.SelectionDisplayPosition) && int.Parse(data.SelectionDisplayPosition) == allPositionsList.Max();
            var isMiddle = allPositionsList.Count % 2 == 1 && !string.IsNullOrEmpty(data.SelectionDisplayPosition) && int.Parse(data.SelectionDisplayPosition) == allPositionsList[allPositionsList.Count / 2];
            var sameRowCount = sameRowChapters.Count;
            var nextRowCount = nextRowChapters.Count;
            // This is the fan-out case: one chapter in this row and several in the row named as
            // its next row.
            var isOneToThree = sameRowCount == 1 && nextRowCount > 1;
            var isUnLockedLinesExist = false;
            List<StoryChapterData> isUnLockedSameRowChapters = null;
            StoryChapterData startNode = null;
            StoryChapterData endNode = null;
            // 分岐ノードの場合、スワイプアニメーションを制御
            if (data.IsBranchChapter)
            {
                // This requires an entry for every branch chapter passed in; a missing entry
                // yields null, and indexing it throws.
                startNode = _branchNodeStartAndEndDict.GetValueOrDefault(data.ChapterId, null)[0];
                endNode = _branchNodeStartAndEndDict.GetValueOrDefault(data.ChapterId, null)[1];
            }

            // A branch with no non-branch chapter in any later row (one at the end of the current
            // content) has no start node and keeps the straight line.
            if (startNode != null)
            {
                var allBranchNodes = new List<StoryChapterData>();
                // This collects every chapter from the end node's row up to, but not including,
                // the start node's row, so the end node's own row is counted.
                for (var i = endNode.ChapterRowNum; i < startNode.ChapterRowNum; i++)
                {
                    allBranchNodes.AddRange(_allChapterDatas.Where(x => x.ChapterRowNum == i).ToList());
                }
                isUnLockedSameRowChapters = allBranchNodes.Where(x => !x.IsPlayedChapter && x.IsReleased).ToList();
                // Lines are treated as still open when fewer chapters are released-but-unplayed
                // than there are branch slots.
                isUnLockedLinesExist = isUnLockedSameRowChapters.Count() < allPositionsList.Count();
            }

            if (startNode != null)
            {
                if (isUnLockedLinesExist) returnInfo.AnimationType = NextChapterLine.LineAnimationType.InsideOnly;
                // The corner or cross shape is used only while this branch is unplayed, or when it
                // was played and leads straight to the start node.
                if (!data.IsPlayedChapter || data.IsPlayedChapter && data.NextChapterId == startNode.ChapterId)
                {
                    if (isUnLockedLinesExist)
                    {
                        returnInfo.IsSpecialShowLine = true;
                        if (isTop)
                        {
                            returnInfo.Type = NextChapterLine.LineType.LeftCorner;
                        }
                        else if (isBottom)
                        {
                            returnInfo.Type = NextChapterLine.LineType.RightCorner;
                        }
                        else if (isMiddle)
                        {
                            // The cross carries one flag per sorted slot: true when a released,
                            // unplayed chapter in the collected rows sits in that slot.
                            returnInfo.Type = NextChapterLine.LineType.Cross;
                            returnInfo.IsToNextChapterLinesLockedList.Clear();
                            for (var i = 0; i < allPositionsList.Count(); i++)
                            {
                                var islock = isUnLockedSameRowChapters != null && isUnLockedSameRowChapters.Any(x => x.SelectionDisplayPosition == allPositionsList[i].ToString());
                                returnInfo.IsToNextChapterLinesLockedList.Add(islock);
                            }
                        }
                        // The line spans every row up to the start node. For example, a branch in
                        // row 3 with its start node in row 5 gets length 2.
                        returnInfo.Length = startNode.ChapterRowNum - data.ChapterRowNum;
                    }
                }
            }
            else if (isOneToThree)
            {
                returnInfo.Type = NextChapterLine.LineType.OneToThreeLine;
                returnInfo.IsToNextChapterLinesLockedList.Clear();
                for (int i = 0; i < nextRowChapters.Count; i++)
                {
                    var lockStatus = nextRowChapters[i].IsLocked;
                    returnInfo.IsToNextChapterLinesLockedList.Add(lockStatus);
                }
                // The one-to-many line is switched to its inner animation unless the unlocked
                // selection count minus one is a multiple of the slot count. With 3 slots, 2
                // selections give 1 and switch it, while 4 give 0 and keep Both.
                if ((_unlockedSelections.Count() - 1) % allPositionsList.Count() > 0)
                {
                    returnInfo.AnimationType = NextChapterLine.LineAnimationType.InsideOnly;
                    var newReleasedChapterId = GetNewUnlockedChapterId();
                    if (!string.IsNullOrEmpty(newReleasedChapterId))
                    {
                        // The newly unlocked chapter's slot, minus one, selects the animation
                        // position, so slot 2 gives the enum value 1.
                        returnInfo.OneToThreeAnimationPosition =
                            (OneToThreeObject.AnimationPosition)(int.Parse(_allChapterDatas
                                                                               .Where(x => x.ChapterId == newReleasedChapterId)
                                                                               .FirstOrDefault().SelectionDisplayPosition) - 1);
                    }
                }
            }
            returnInfo.IsBranchNode = data.IsBranchChapter;
            return returnInfo;
        }

        /// <summary>
        /// 今回解禁されたチャプターIdを取得
        /// </summary>
        private string GetNewUnlockedChapterId()
        {
            if (_unlockedSelections == null)
            {
                return null;
            }
            if (_beforeUnlockedSelections != null)
            {
                // With a previous list available, this returns the first id unlocked since then,
                // or null if there is none.
                return _unlockedSelections.Except(_beforeUnlockedSelections).FirstOrDefault();
            }
            else if (_unlockedSelections.Count() == 1)
            {
                // Without a previous list, a single unlocked id is taken to be the new one; any
                // other count gives null.
                return _unlockedSelections[0];
            }

            return null;
        }

        /// <summary>
        /// 指定した <see cref="ChapterObject"> をセンタリングする
        /// NOTICE: springStrength が大きいほどスッと移動する (ドラッグ終了後の慣性による移動とは別に食われない)
        /// </summary>
        /// <param name="chapterObject">変更先のフォーカス</param>
        /// <param name="springStrength">センタリング移動のバネ強度</param>
        public void CenterOn(ChapterObject chapterObject, int springStrength)
        {
            // The flag is true only for the duration of this call, so it suppresses only the
            // onCenter callbacks raised while the call is running.
            _isUsedCenterOn = true;
            var originalSpringStrength = _centerOnChild.springStrength;
            _centerOnChild.springStrength = springStrength;
            _centerOnChild.CenterOn(chapterObject.transform);
            // The original strength is restored straight away, so centering after later drags uses
            // the configured value.
            _centerOnChild.springStrength = originalSpringStrength;
            _isUsedCenterOn = false;
        }

        /// <summary>
        /// 指定した <see cref="ChapterObject"> へ即時移動する
        /// </summary>
        /// <param name="chapterObject"><see cref="ChapterObject"></param>
        public void CenterOnInstantly(ChapterObject chapterObject)
        {
            CenterOn(chapterObject, INSTANTLY_CENTER_ON_SPRING_STRENGTH);
        }

        //========
        // Handlers
        //========
        /// <summary>
        /// 指定した <see cref="ChapterObject"> がセンタリングされたときのハンドラー
        /// </summary>
        /// <param name="go">センタリングされたオブジェクト</param>
        private void OnCenterChapterObject(GameObject go)
        {
            if (_isUsedCenterOn)
            {
                // OnCenterChapterObjectが発火しないようにする
                return;
            }

            // Objects named with the chapter prefix supply their own ChapterObject; anything else
            // is resolved through its grandparent.
            var chapterObject = go.name.StartsWith(CHAPTER_OBJECT_BASE_NAME) ? go.GetComponent<ChapterObject>()
                                : go.transform.parent.parent.GetComponent<ChapterObject>();

            // Re-centering on the node that already has focus does nothing, and so does centering
            // when both are null.
            if (chapterObject == _focusedChapterObject)
            {
                return;
            }

            if (chapterObject == null)
            {
                return;
            }

            if (_focusedChapterObject != null)
            {
                _focusedChapterObject.PlayFocusOffAnimation();
            }

            // The old node's focus-off animation starts first, then the new node takes the shared
            // focus effect.
            chapterObject.PlayFocusOnAnimation(_focusEffect);

            // フォーカス変更
            ChangeFocus(chapterObject);
        }

        /// <summary>
        /// フォーカスしている <see cref="ChapterObject"> を変更する
        /// </summary>
        /// <param name="chapterObject">変更先のフォーカス</param>
        public void ChangeFocus(ChapterObject chapterObject)
        {
            _focusedChapterObject = chapterObject;
            // This is public so that the animations can change focus directly; unlike the
            // centering handler, it plays no animation itself.
            _focusChangeCallback.Call(chapterObject.ChapterData);
        }

        /// <summary>
        /// <see cref="ChapterObject"> が選択されたときのハンドラー
        /// </summary>
        /// <param name="chapterObject">選択された <see cref="ChapterObject"></param>
        private void OnClickChapterObject(ChapterObject chapterObject)
        {
            // フォーカス中の ChapterObject が選択されたときのみ通知する
            if (chapterObject == _focusedChapterObject)
            {
                // A tap on any other node is ignored here; only the focused node reports a
                // selection.
                _chapterSelectCallback.Call(chapterObject.ChapterData);
            }
        }
        #endregion // メソッド

        #region エントランスアニメーション
        /// <summary>
        /// エントランスアニメーションの初期設定
        /// </summary>
        /// <param name="focusChapterId">フォーカス <see cref="StoryChapterData"> の id</param>
        public void PrepareEntranceAnimation(string focusChapterId)
        {
            // This must run after InitCoroutine has created the nodes; an unknown or null focus id
            // is passed on as a null node.
            _entranceAnimation.Prepare(
                this,
                _chapterObjects,
                FindChapterObject(focusChapterId));
        }

        /// <summary>
        /// エントランスアニメーションを再生
        /// </summary>
        public IEnumerator PlayEntranceAnimationCoroutine()
        {
            yield return _entranceAnimation.PlayCoroutine(_focusEffect);
        }
        #endregion // エントランスアニメーション

        #region クリアアニメーション
        /// <summary>
        /// クリアアニメーションの初期設定
        /// </summary>
        /// <param name="animationInfo">アニメーション管理クラス</param>
        public IEnumerator PrepareClearAnimationCoroutine(ClearAnimationInfo animationInfo)
        {
            // Ids that do not resolve to a node are passed on as null, and the id list keeps its
            // order.
            yield return _clearAnimation.PrepareCoroutine(
                this,
                FindChapterObject(animationInfo.ClearedChapterId),
                FindChapterObject(animationInfo.NextChapterId),
                FindChapterObjects(animationInfo.SameTimeAnimationChapterIds));
        }

        /// <summary>
        /// クリアアニメーションを再生
        /// </summary>
        public IEnumerator PlayClearAnimationCoroutine()
        {
            yield return _clearAnimation.PlayClearAnimationCoroutine();
        }

        /// <summary>
        /// クリアアニメーション後のフォーカスを変更のアニメーションを再生
        /// </summary>
        public IEnumerator PlayClearFocusAnimationCoroutine()
        {
            // The clear animation is given both effects, since it moves the focus and may mark a
            // chapter as unlocked.
            yield return _clearAnimation.PlayClearFocusAnimationCoroutine(_focusEffect, _unlockEffect);
        }
        #endregion // クリアアニメーション

        #region 入力 disable・enable
        /// <summary>
        /// 全ての <see cref="ChapterObject"> のコライダーの有効化・無効化を設定
        /// </summary>
        public void SetAllCollidersEnable(bool isEnable)
        {
            // This throws if it is called before InitCoroutine has collected the colliders.
            foreach (var collider in _allColliders)
            {
                collider.enabled = isEnable;
            }
        }
        #endregion // 入力 disable・enable

        #region 静的メソッド
        /// <summary>
        /// チャプタータイトル背景画像のパスを取得
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isFetch"></param>
        /// <returns></returns>
        private static string GetChapterHeaderTexturePath(int id, bool isFetch)
        {
            // The same id gives different paths depending on isFetch: InitCoroutine loads with
            // false and InitChapterObject fetches with true.
            return ResourcesManager.GetAssetTypePath(
                    string.Format("story_chapter_header_{0}", id),
                    Cute.ResourcesManager.AssetLoadPathType.StoryChapterHeader,
                    isFetch);
        }

        /// <summary>
        /// フローチャートの線画像のパスを取得
        /// </summary>
        /// <param name="name">texture名</param>
        private static string GetFlowChatLineTexturePath(string name)
        {
            // Flow chart line textures are always requested in their non-fetch form, matching how
            // InitCoroutine loads them.
            return ResourcesManager.GetAssetTypePath(
                    name,
                    Cute.ResourcesManager.AssetLoadPathType.FlowChart,
                    false);
        }
        #endregion // 静的メソッド
    }
}
