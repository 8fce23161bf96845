/*
 * Builds and fills the replay list dialog. Create opens a hidden dialog, and SetupContents
 * collects the texture paths it needs. Textures for the first screen of rows load as one group
 * before the dialog is shown, and textures for later rows go into a background queue. Rows are
 * reused by the wrap content, which passes negative indices that map back to list positions. Every
 * path that finishes loading is recorded in _loadedTextures, so that OnDestroy can release them
 * all.
 */
using Cute;
using static Cute.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
// using ResMgr = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; ReplayDialog.ResMgr below reads it)

namespace Wizard
{
    public class ReplayDialog : MonoBehaviour
    {
        /// <summary>
        /// Read through a property, so every use gets the Toolbox's current resources manager.
        /// </summary>
        private static Cute.ResourcesManager ResMgr { get { return Cute.Toolbox.ResourcesManager; } }
        #region  メンバ変数

        /// <summary>
        /// リプレイダイアログコンテンツ
        /// </summary>
        [SerializeField]
        private GameObject _replayDialogContent = null;

        /// <summary>
        /// リプレイがないラベル
        /// </summary>
        [SerializeField]
        private GameObject _noReplayLabel = null;

        /// <summary>
        /// リプレイ情報データ
        /// </summary>
        [SerializeField]
        private UIWrapContent _wrapContent = null;

        /// <summary>
        /// 自スクロールビュー
        /// </summary>
        [SerializeField]
        private UIScrollView _scrollView = null;

        /// <summary>
        /// リプレイボタンを押した際のデリゲード
        /// </summary>
        public Action OnClickReplayButton;

        /// <summary>
        /// 初期ロードするテクスチャパス
        /// </summary>
        private List<string> _initTextures = new List<string>();

        /// <summary>
        /// ロードしているテクスチャパス
        /// </summary>
        private List<string> _loadedTextures = new List<string>();

        /// <summary>
        /// リプレイリスト
        /// </summary>
        private List<ReplayInfoItem> _items = null;

        /// <summary>
        /// Holds load jobs for textures of rows that are not yet on screen; it starts only after
        /// the initial texture group has finished loading.
        /// </summary>
        private LoadQueue _loadQueue = new LoadQueue();

        #endregion  // メンバ変数

        #region  MonoBehaviour

        /// <summary>
        /// 生成
        /// </summary>
        public static void Create()
        {
            // The dialog stays hidden until the first textures are ready; the onLoaded callback
            // then shows it, so rows do not appear without their images.
            var matchmakingDialog = GameObject.Instantiate(UIManager.GetInstance().ReplayDialogPrefab);
            var script = matchmakingDialog.GetComponent<ReplayDialog>();
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0033"));
            dialog.SetObj(matchmakingDialog);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.SetDisp(false);

            script.SetupContents(Data.ReplayInfo.Items, () => {
                // 続きの処理を継続
                dialog.SetDisp(true);

                // This is assigned after loading, but the row handlers still pick it up, because
                // the lambda in AddContent reads this field only when a row is clicked.
                script.OnClickReplayButton = () =>
                {
                    dialog.Close();
                };
            });
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="items">リプレイ情報</param>
        /// <param name="onLoaded">セットアップ完了時の処理</param>
        public void SetupContents(List<ReplayInfoItem> items, Action onLoaded)
        {
            _items = items;

            // コールバック設定
            _wrapContent.onInitializeItem = OnInitializeItem;

            _noReplayLabel.SetActive(items.Count == 0);

            // The wrap content counts downward. With 5 items, realIndex runs from 0 to -4, and
            // OnInitializeItem negates it to reach items 0 through 4.
            _wrapContent.minIndex = -(items.Count - 1);
            _wrapContent.maxIndex = 0;
            
            // 表示できる要素数
            int visibleNum = (int)(_scrollView.panel.height / _wrapContent.itemSize) + 1;

            // ページャーの表示判定
            bool isPagerView = visibleNum <= items.Count;

            // リストの数と同じ場合はアップデートしないようにする
            visibleNum = System.Math.Min(visibleNum, items.Count);

            // 表示分要素追加
            for (int i = 0; i < visibleNum; i++)
            {
                string emblemPath = GetEmblemTexturePath(_items[i], false);
                string countryPath = GetCountryTexturePath(_items[i], false);
                // Duplicate paths are skipped, because several replays can share the same opponent
                // emblem or country.
                if (!_initTextures.Contains(emblemPath))
                {
                    _initTextures.Add(emblemPath);
                }
                // An empty path means the replay has no country code, so there is no flag to load.
                if (!string.IsNullOrEmpty(countryPath) && !_initTextures.Contains(countryPath))
                {
                    _initTextures.Add(countryPath);
                }
            }

            // 画面表示分以降のリソースはロードキュー登録
            List<string> notVisibleImage = new List<string>();
            for (int i = visibleNum; i < items.Count; i++)
            {
                string emblemPath = GetEmblemTexturePath(_items[i], false);
                string countryPath = GetCountryTexturePath(_items[i], false);
                // A path that is already in the initial group, or already queued, is not added to
                // the queue again.
                if (!_initTextures.Contains(emblemPath) && !notVisibleImage.Contains(emblemPath))
                {
                    notVisibleImage.Add(emblemPath);
                }
                if (!string.IsNullOrEmpty(countryPath) && !_initTextures.Contains(countryPath) && !notVisibleImage.Contains(countryPath))
                {
                    notVisibleImage.Add(countryPath);
                }
            }
            for (int i = 0; i < notVisibleImage.Count; i++)
            {
                var path = notVisibleImage[i];
                _loadQueue.AddToLast(path, new List<string>() { path }, null, (id) =>
                {
                    // Each queued path is recorded only when its load completes. Rows receive this
                    // same list instance, so paths added here later are visible to rows that are
                    // set up afterward.
                    _loadedTextures.Add(path);
                });
            }

            // A single row is placed directly under the scroll view and filled here, because the
            // wrap content's per-item callback is not relied on in this case.
            if (visibleNum == 1)
            {
                // 1個の場合はスクロールビューに直
                var content = AddContent(_scrollView.gameObject);
                StartCoroutine(content.GetComponent<ReplayDialogContent>().Setup(_items[0], _loadedTextures));
            }
            else
            {
                // 表示分作成
                for (int i = 0; i < visibleNum; i++)
                {
                    AddContent(_wrapContent.gameObject);
                }
            }
            
            _scrollView.ResetPosition();

            // スクロールビューの使用可否の判定
            (_scrollView as UIScrollView).enabled = isPagerView;
            _scrollView.verticalScrollBar.gameObject.SetActive(isPagerView);

            // テクスチャのロード
            StartCoroutine(ResMgr.LoadAssetGroupAsync(_initTextures, () =>
            {
                // Only after the group load completes are the initial paths marked as loaded, and
                // only then does the background queue start.
                _loadedTextures.AddRange(_initTextures);
                _loadQueue.StartLoad();
                onLoaded.Call();
            }, true));
        }
        
        /// <summary>
        /// 要素を初期化した際の処理
        /// </summary>
        /// <param name="wrapIndex">ラップのインデックス</param>
        /// <param name="realIndex">リストのインデックス</param>
        private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            // realIndex is zero or negative, as set by minIndex and maxIndex, so negating it gives
            // the list position.
            var item = _items[-realIndex];
            StartCoroutine(go.GetComponent<ReplayDialogContent>().Setup(item, _loadedTextures));
        }

        /// <summary>
        /// エンブレムのテクスチャパス取得
        /// </summary>
        /// <param name="item">リプレイ情報</param>
        /// <returns>エンブレムのテクスチャパス</returns>
        private string GetEmblemTexturePath(ReplayInfoItem item, bool isfetch)
        {
            return ResMgr.GetAssetTypePath(item.OpponentEmblemId, Cute.ResourcesManager.AssetLoadPathType.Emblem_S, isfetch);
        }

        /// <summary>
        /// 国旗のテクスチャパス取得
        /// </summary>
        /// <param name="item">リプレイ情報</param>
        /// <returns>国旗のテクスチャパス</returns>
        private string GetCountryTexturePath(ReplayInfoItem item, bool isfetch)
        {
            if (string.IsNullOrEmpty(item.OpponentCountryCode))
            {
                // An empty string tells SetupContents to skip this flag.
                return "";
            }
            
            return ResMgr.GetAssetTypePath(item.OpponentCountryCode, Cute.ResourcesManager.AssetLoadPathType.Country_S, isfetch);
        }

        /// <summary>
        /// 破棄時にテクスチャの掃除
        /// </summary>
        private void OnDestroy()
        {
            // The coroutine runs on the UIManager because this component is being destroyed, and
            // Unity stops coroutines that run on a destroyed behaviour.
            UIManager.GetInstance().StartCoroutine(UnloadTextures());
        }

        /// <summary>
        /// テクスチャ解放
        /// </summary>
        private IEnumerator UnloadTextures()
        {
            // Queued loads are cleared and awaited first, so the release below covers a settled
            // list of loaded paths.
            _loadQueue.Clear();
            while (_loadQueue.IsClearing)
            {
                yield return null;
            }

            // Only paths recorded in _loadedTextures are released: the initial group, plus any
            // queued paths whose loads completed.
            ResMgr.RemoveAssetGroup(_loadedTextures);
        }

        #endregion

        #region  メソッド

        /// <summary>
        /// コンテンツの追加
        /// </summary>
        private GameObject AddContent(GameObject gameObject)
        {
            var content = NGUITools.AddChild(gameObject, _replayDialogContent);
            var contentComp = content.GetComponent<ReplayDialogContent>();
            var drag = contentComp.GetComponent<UIDragScrollView>();
            // Dragging a row scrolls this dialog's scroll view.
            drag.scrollView = _scrollView;

            contentComp.OnClickReplayButton = () =>
            {
                OnClickReplayButton.Call();
            };

            return content;
        }

        #endregion  // メソッド
    }
}
