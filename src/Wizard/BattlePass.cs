/*
 * Runs the battle pass screen. Each time the screen opens, it requests battle pass info, loads the
 * reward and poster assets named in the response, and then initializes the header, contents and
 * card pool from the same task object. Once the screen is ready, it may start a once-per-season
 * tutorial, and after that it decides from saved season and level values whether to show the
 * premium pass appeal dialog. The purchase and appeal dialogs call back into ViewUpdate, which
 * requests fresh info and refreshes the displayed parts without loading assets again. The paths
 * loaded here are remembered so that OnDestroy can release them along with the card pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;

namespace Wizard
{
    /// <summary>
    /// バトルパス
    /// </summary>
    public class BattlePass : UIBase
    {   
        // 最後に表示したチュートリアルシーズンidの無効値
        public const int LAST_TIPS_LEASON_INVALID_VALUE = -1;

        // チュートリアル対象外のシーズンId
        public const int TIPS_INVALID_SEASON = 1;

        // 購入ボタン
        [SerializeField] private UIButton _premiumPassPurchaseButton;

        // ヘッダー
        [SerializeField] private BattlePassHeader _battlePassHeader;

        // コンテンツ
        [SerializeField] private BattlePassContents _battlePassContents;

        // アピール
        [SerializeField]UITexture _posterTexture;

        // カードプール
        [SerializeField] BattlePassCardPool _cardPool;

        // バトルパスのアピール画像のパス
        private const string POSTER_PATH = "battle_pass_poster";

        // リソースリスト
        private List<string> _loadedResourceList;

        /// <summary>
        /// 初回Start処理
        /// </summary>
        public override void onFirstStart()
        {
            IsShowFooterMenu = true;
            base.onFirstStart();

            // TOPメニュー作成.
            UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("BattlePass_0012"),
                                                 UIManager.ViewScene.MyPage, true, null, false);

            // UIをマイページレイヤーに変更.
            UIManager.GetInstance().SetLayerRecursive(transform, LayerMask.NameToLayer("MyPage"));

            // 購入ボタンデリゲート登録
            _premiumPassPurchaseButton.onClick.Add(new EventDelegate(() =>
            {
                OnPushPremiumPassPurchaseButton();
            }));
        }

        // 画面を開く前に呼ばれる.
        protected override void onOpen()
        {
            BattlePassInfoTask task = new BattlePassInfoTask();

            // AP.
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, (result) =>
            {
                ResourcesManager resMgr = Toolbox.ResourcesManager;

                // The poster name is prefixed with the season id, so season 12 gives
                // "12_battle_pass_poster".
                string posterImageFileName = task.SeasonId + "_" + BattlePass.POSTER_PATH;

                // リソース読み込み処理.
                LoadResources(task.BattlePassRewardInfos, posterImageFileName, () =>
                {
                    // ポスター画像読み込み
                    _posterTexture.mainTexture = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(posterImageFileName, ResourcesManager.AssetLoadPathType.BattlePass, true), true);
                    // This callback runs only after the asset group and the card pool have both
                    // finished loading, so the poster can be fetched here. The purchase button
                    // follows the server's CanPurchase flag, and ViewUpdate sets it again after a
                    // purchase.
                    _premiumPassPurchaseButton.gameObject.SetActive(task.CanPurchase);

                    // 更新処理を呼ぶ.
                    _battlePassHeader.Initialize(task);
                    _battlePassContents.Initialize(task, _cardPool);

                    // 親の画面のopenを呼ぶ.
                    base.onOpen();

                    // The tutorial starts only when the season is not the excluded season 1 and
                    // differs from the last season saved. The appeal check is chained to the
                    // tutorial's completion callback, so it runs after the tutorial instead of
                    // alongside it.
                    if (task.SeasonId != TIPS_INVALID_SEASON &&
                        task.SeasonId != PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_PASS_LAST_TIPS_LEASON))
                    {
                        // 初回チュートリアル表示をキック.
                        UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.BattlePassTutorial_1, () =>
                        {
                            CheckPremiumPassAppeal(task);
                        }, 0, task.SeasonId);
                        // The season is saved as soon as the tutorial starts rather than when it
                        // completes, so closing mid-tutorial still counts as shown for this
                        // season.
                        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_PASS_LAST_TIPS_LEASON, task.SeasonId);

                    }
                    else
                    {
                        CheckPremiumPassAppeal(task);
                    }

                    // フレーム描画
                    UIManager.GetInstance().OnReadyViewScene(true);
                });
            }));
        }

        // 画面内容更新.
        private void ViewUpdate()
        {
            // A fresh task is sent on every refresh. Its callback hides the card pool's reward
            // objects and sets them again from the new rewards before it re-initializes the header
            // and contents.
            BattlePassInfoTask task = new BattlePassInfoTask();

            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, (result) =>
            {
                // 報酬のオブジェクトを削除しておく
                _cardPool.AllCardEscapeAndHide();

                // 報酬の3Dモデル設定
                _cardPool.SetRewardCardObject(task.BattlePassRewardInfos);

                // ここで表示更新.
                _premiumPassPurchaseButton.gameObject.SetActive(task.CanPurchase);
                _battlePassHeader.Initialize(task);
                _battlePassContents.Initialize(task, _cardPool);
            }));
        }

        /// <summary>
        /// リソースの読み込みを行います。
        /// </summary>
        /// <param name="rewardInfos">報酬情報一覧</param>
        /// <param name="posterImageFileName">指定シーズンのポスター画像ファイル名</param>
        /// <param name="onFinish">それぞれの読み込み終了後の処理</param>
        private void LoadResources(Dictionary<BattlePassType, BattlePassRewardInfo> rewardInfos, string posterImageFileName, Action onFinish)
        {
            // 読み込み対象リスト
            List<string> resourcePathList = ResourcePathList(rewardInfos, posterImageFileName);

            // リソースの読み込み
            StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(resourcePathList, () =>
            {
                // The path list is assigned only inside this completion callback. If
                // UnloadResources runs before the group has loaded, _loadedResourceList is still
                // null at that point.
                _loadedResourceList = new List<string>();
                _loadedResourceList.AddRange(resourcePathList);
                // onFinish is handed on to the card pool, so the screen's final setup also waits
                // for the pool's own initialization.
                _cardPool.Initialize(rewardInfos, onFinish);
            }));
        }

        /// <summary>
        /// 指定情報からリソースPathを取得します
        /// </summary>
        /// <param name="rewardInfos">報酬情報一覧</param>
        /// <param name="posterImageFileName">指定シーズンのポスター画像ファイル名</param>
        private List<string> ResourcePathList(Dictionary<BattlePassType, BattlePassRewardInfo> rewardInfos, string posterImageFileName)
        {
            List<string> resourcePathList = new List<string>();
            // Adds one path per reward across every pass type, then the poster path last. Card
            // rewards add string.Empty, and duplicate paths are kept as they are.
            foreach(BattlePassRewardInfo model in rewardInfos.Values)
            {
                foreach(BattlePassReward reward in model.RewardList)
                {
                    resourcePathList.Add(GetRewardResourcePath(reward.UserGoodsData));
                }
            }

            // The poster path is built here with isFetch false for loading. onOpen builds it again
            // with true when it fetches the texture.
            resourcePathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(posterImageFileName, ResourcesManager.AssetLoadPathType.BattlePass, false));

            return resourcePathList;
        }

        /// <summary>
        /// 指定情報のリソースPathを取得します
        /// </summary>
        /// <param name="rewardUserGoods">報酬情報</param>
        public static string GetRewardResourcePath(UserGoods rewardUserGoods, bool isFetch = false)
        {
            // Card rewards return string.Empty, because cards are drawn from card thumbnails
            // instead.
            string thumbnailPath = string.Empty;

            switch (rewardUserGoods.GoodsType)
            {
                case UserGoods.Type.Skin:
                    thumbnailPath = Toolbox.ResourcesManager.GetAssetTypePath(rewardUserGoods.GetUserGoodsIndividualImageName(),
                        ResourcesManager.AssetLoadPathType.Item, isFetch);
                    break;

                case UserGoods.Type.Sleeve:
                    // For sleeves, the goods id is first mapped through GetExistingSleeveId, and
                    // the path is built from the resulting id.
                    long sleeveId = Toolbox.ResourcesManager.GetExistingSleeveId(rewardUserGoods.Id);
                    thumbnailPath = Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(),
                        ResourcesManager.AssetLoadPathType.SleeveTexture, isFetch);
                    break;

                case UserGoods.Type.Emblem:
                    thumbnailPath = Toolbox.ResourcesManager.GetAssetTypePath(rewardUserGoods.Id.ToString(),
                        ResourcesManager.AssetLoadPathType.Emblem_M, isFetch);
                    break;

                case UserGoods.Type.Card:
                    // カードはサムネイルで取得を行う為、何もしない
                    break;

                // Any goods type not matched above uses its Thumbnail name under the Item path
                // type.
                default:
                    thumbnailPath = Toolbox.ResourcesManager.GetAssetTypePath(rewardUserGoods.Thumbnail,
                        ResourcesManager.AssetLoadPathType.Item, isFetch);
                    break;
            }

            return thumbnailPath;
        }

        /// <summary>
        /// プレミアムパス購入ボタン
        /// </summary>
        private void OnPushPremiumPassPurchaseButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // ViewUpdate is passed as the purchase dialog's callback so the screen reloads its
            // info after a purchase.
            BattlePassPurchaseDialog.Create(ViewUpdate);
        }

        /// <summary>
        /// プレミアムパスアピールチェック
        /// </summary>
        /// <param name="task"></param>
        private void CheckPremiumPassAppeal(BattlePassInfoTask task)
        {
            // プレミアムパス購入可かチェック
            if (!task.CanPurchase)
            {
                // 購入不可 下処理なし
                return;
            }

            // アピールレベルが無ければreturn
            if (task.PremiumPassAppealLevel.Count == 0)
            {
                return;
            }

            // 現在のレベルと最後にアピールしたレベルを取得
            int currentLevel = task.BattlePassGaugeInfo.CurrentLevel;
            // The saved level is the current level at the time the appeal was last shown. It is
            // not the threshold that was crossed.
            int lastAppealLevel = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.PREMIUM_PASS_APPEAL_LAST_LEVEL);

            // シーズンIDが更新されていたら最後に送信したアピールのレベルをリセット
            int seasonId = task.SeasonId;

            // A season id above the saved one resets the level to 0, so every threshold of the new
            // season counts again. An equal or lower season id keeps the saved level.
            if (seasonId > PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.PREMIUM_PASS_APPEAL_LAST_SEASON))
            {
                lastAppealLevel = 0;
            }

            // 直近に表示したレベルからバトルパスのレベルに含まれるアピールレベルが存在するかチェック
            // 存在しなければreturn
            if (!task.PremiumPassAppealLevel.Where(x => x > lastAppealLevel).Any(x => currentLevel >= x))
            {
                return;
            }

            // アピールダイアログ表示
            BattlePassAppealDialog.Create(task, ViewUpdate);

            // アピールを送信したシーズンとレベルを保存
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.PREMIUM_PASS_APPEAL_LAST_SEASON, seasonId);
            // Saving the current level marks every threshold at or below it as already appealed,
            // including any that were skipped past.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.PREMIUM_PASS_APPEAL_LAST_LEVEL, currentLevel);

        }

        /// <summary>
        /// ダイアログ表示中に背景を隠すかどうかを取得する.
        /// </summary>
        /// <returns>ダイアログ表示中に背景を隠すかどうか</returns>
        public override bool IsUseCommonBackground()
        {
            return true;
        }

        /// <summary>
        /// リソースの解放を行います。
        /// </summary>
        private void UnloadResources()
        {
            // Releases the asset group recorded by LoadResources, drops the list, and then
            // disposes the card pool.
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
            _loadedResourceList = null;
            _cardPool.Dispose();
        }

        // 破棄時
        protected override void OnDestroy()
        {
            UnloadResources();
            base.OnDestroy();
        }
   }
}
