/*
 * Builds the premium pass appeal dialog content. Create makes a common close dialog with one
 * button that opens the purchase dialog, instantiates this prefab into it and calls Initalize.
 * Initalize builds a reward list of premium rewards up to the current level, merging non-card,
 * non-sleeve and non-emblem goods by type and detail id. It then loads the appeal poster, then the
 * card objects for card rewards, and only after both loads fills in the description, poster and
 * reward scroll view. The dialog records every asset path and card object it loads, and releases
 * them in OnDestroy. Each scroll view plate shows four rewards and shares this dialog's card
 * object list and pool.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// バトルパスアピールダイアログのクラス
    /// </summary>
    public class BattlePassAppealDialog : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelDescription;

        [SerializeField]
        private UITexture _textureAppealPoster;

        [SerializeField]
        private SimpleScrollViewUI _rewardScrollView;

        [SerializeField]
        private GameObject _objCardDetailRoot;

        [SerializeField]
        private GameObject _objCardPool;

        // カードオブジェクトのコライダーサイズ.
        private readonly Vector3 CARDOBJECT_COLLIDER_SIZE = new Vector3(175, 230, 1);

        // 報酬グリッドの列数
        private const int REWARD_GRID_COLUMN_SIZE = 4;

        // 読み込んだリソースのPath
        private List<string> _loadedResourceList = new List<string>();

        // アピールの報酬リスト
        private List<ReceivedReward> _appealRewardsList;

        // カードの描画に必要なIDリスト
        private List<int> _cardIdList;

        // カードの描画に必要な Objectリスト
        private List<UIBase_CardManager.CardObjData> _cardList;

        // スクロールビューのプレート数
        private int _scrollPlateNum;

        /// <summary>
        /// バトルパスアピールダイアログを作成を行います
        /// </summary>
        /// <param name="task"></param>
        public static void Create(BattlePassInfoTask task, Action battlePassViewUpdate)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            // ダイアログ設定
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("BattlePass_0019"));

            // ボタンの追加
            dialog.AddButton(DialogBase.ButtonType.Blue, onPush2: null);

            // ボタン表示名の変更
            dialog.SetButtonText(Data.SystemText.Get("BattlePass_0020"), null);

            //表示レイヤーの設定
            dialog.SetLayer("MyPage");

            //表示深度設定
            dialog.SetPanelDepth(50, isEnableNGUI: false);

            // ボタン押下時の処理
            dialog.onPushButton1 = () =>
            {
                // The purchase dialog receives the battle pass screen's refresh callback, so that
                // screen updates after a purchase made from here.
                BattlePassPurchaseDialog.Create(battlePassViewUpdate);
            };    

            // 表示する内容の作成
            GameObject dialogObject = Instantiate(Resources.Load("UI/layoutParts/BattlePass/BattlePassAppealDialog")) as GameObject;
            // The content is attached to the dialog before Initalize runs. Initalize starts its
            // coroutines on this component.
            dialog.SetObj(dialogObject);

            // ダイアログ初期化
            dialogObject.GetComponent<BattlePassAppealDialog>().Initalize(task);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="task"></param>
        public void Initalize(BattlePassInfoTask task)
        {
            // プレミアムパス報酬リストの作成
            InitRewardList(task.BattlePassRewardInfos[BattlePassType.Premium].RewardList, task.BattlePassGaugeInfo.CurrentLevel);

            // カード詳細ダイアログの作成
            CardDetailUI dialog = DialogCreator.CreateCardDetailDialog(_objCardDetailRoot, "Detail");
            // The card detail dialog is created hidden. The click handlers set on card objects in
            // InitCardObj open it.
            dialog.gameObject.SetActive(false);

            // ロード処理
            Load(task, dialog, () =>
            {
                // Show runs only after the poster and the card objects have both finished loading.
                Show(task);
            });
        }

        /// <summary>
        /// 報酬リストの作成
        /// </summary>
        /// <param name="premiumRewards"></param>
        /// <param name="currentLevel"></param>
        private void InitRewardList(List<BattlePassReward> premiumRewards, int currentLevel)
        {
            // 現在レベルまでの報酬のみ表示
            // コインは未取得レベル以下も表示させる仕様
            List<BattlePassReward> levelRewards = premiumRewards.Where(x => x.RewardLevel <= currentLevel && !x.IsAppealExclusion).ToList();

            // 報酬のリスト
            _appealRewardsList = new List<ReceivedReward>();

            // カードのIDリスト
            _cardIdList = new List<int>();

            // 同じ報酬リストを集計するDictionary
            Dictionary<Tuple<int, long>, int> duplicatedRewards = new Dictionary<Tuple<int, long>, int>();

            // Rewards above the current level and those flagged IsAppealExclusion are already
            // filtered out. Card, sleeve and emblem entries are added in level order, and merged
            // goods are appended after all of them.
            for (int i = 0; i < levelRewards.Count(); i++)
            {
                BattlePassReward levelReward = levelRewards[i];

                // 報酬の種類によって追加の処理を変更する
                switch (levelReward.UserGoodsData.GoodsType)
                {
                    // A card reward adds its id to the list of cards to load and stays a separate
                    // entry, so two rewards of the same card give two entries.
                    case UserGoods.Type.Card:
                        _cardIdList.Add((int)levelReward.UserGoodsData.Id);

                        // 報酬リストに追加
                        _appealRewardsList.Add(new ReceivedReward(
                            levelReward.RewardType,
                            levelReward.RewardDetailId,
                            levelReward.RewardNumber));
                        break;
                    // Sleeves and emblems are also kept one entry per reward, without merging.
                    case UserGoods.Type.Sleeve:
                    case UserGoods.Type.Emblem:
                        // 報酬リストに追加
                        _appealRewardsList.Add(new ReceivedReward(
                            levelReward.RewardType,
                            levelReward.RewardDetailId,
                            levelReward.RewardNumber));
                        break;
                    // Other goods are looked up by a key built from reward type and detail id. If
                    // the key is already present, its count is increased by this reward's number;
                    // otherwise a new key is added.
                    default:
                        // 同じアイテムかつ返却個数の合算のみ行い、まとめて一つのデータにさせます
                        // 詳細ダイアログ表示時に報酬情報格納のために列挙する必要があるので取っておく
                        Tuple<int, long> key = new Tuple<int, long>(levelReward.RewardType, levelReward.RewardDetailId);

                        if (duplicatedRewards.ContainsKey(key))
                        {
                            duplicatedRewards[key] += levelReward.RewardNumber;
                        }
                        else
                        {
                            duplicatedRewards.Add(key, levelReward.RewardNumber);
                        }
                        break;
                }
            }
           
            // 数を合算した報酬を追加
            _appealRewardsList.AddRange(duplicatedRewards.Select(x => new ReceivedReward(
                x.Key.first,
                x.Key.second,
                x.Value)).ToList());
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        /// <param name="task"></param>
        /// <param name="cardDetailDialog"></param>
        /// <param name="onFinish"></param>
        private void Load(BattlePassInfoTask task, CardDetailUI cardDetailDialog, Action onFinish)
        {
            // A centered loading indicator stays up until the card objects are ready. Clearing the
            // list first means it holds only paths recorded by this load.
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            _loadedResourceList.Clear();

            // リソースのロード
            LoadResources(task, () =>
            {
                // カード描画系のロード
                LoadCard(cardDetailDialog, () =>
                {
                    UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                    onFinish?.Call();
                });
            });
        }

        /// <summary>
        /// ダイアログで使用するアセットのコルーチンロード
        /// </summary>
        /// <param name="task"></param>
        /// <param name="onFinish"></param>
        private void LoadResources(BattlePassInfoTask task, Action onFinish)
        {
            // The asset group holds only the appeal poster, built with isFetch false.
            // SetAppealPoster later fetches the same file with isFetch true.
            List<string> loadList = new List<string>() { GetAppealPosterTexturePath(task.SeasonId, false) };

            StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList, () =>
            {
                // ロードした物を保存しておく
                _loadedResourceList.AddRange(loadList);
                onFinish?.Call();
            }));
        }

        /// <summary>
        /// カードを取得する
        /// </summary>
        /// <param name="cardDetailDialog"></param>
        /// <param name="onFinish"></param>
        private void LoadCard(CardDetailUI cardDetailDialog, Action onFinish)
        {
            // InitCardObj runs after the coroutine completes, so by then _cardList is either
            // filled or still null when there were no card rewards.
            StartCoroutine(LoadCardObj(() =>
            {
                InitCardObj(cardDetailDialog);
                onFinish?.Call();
            }));
        }

        /// <summary>
        ///  カードオブジェクトの取得をキックし、取得するまで待つ.
        /// </summary>
        /// <param name="onFinish">処理終了時に呼ばれる処理.</param>
        private IEnumerator LoadCardObj(Action onFinish)
        {
            // With no card rewards, nothing is requested and _cardList stays null. InitCardObj and
            // UnloadResources both check for that null.
            if (_cardIdList.Count == 0)
            {
                onFinish?.Call();
                yield break;
            }

            // マイページのレイヤーを渡す.
            int layer = LayerMask.NameToLayer("MyPage");

            // カードの取得をキック
            UIManager.GetInstance().CardLoadSelect(gameObject, _cardIdList, layer);

            // ロード待ち
            UIBase_CardManager uiCardMgr = UIManager.GetInstance().getUIBase_CardManager();
            // Polls once per frame until the card manager reports that creation has ended and all
            // its assets are ready. There is no time limit.
            while (!(uiCardMgr.getCreateEndFlag() && uiCardMgr.isAssetAllReady))
            {
                yield return null;
            }

            // カードのオブジェクトを退避しておく.
            List<UIBase_CardManager.CardObjData> card2DObjs = UIManager.GetInstance().getCardList2DObjs();
            // The shared 2D card list is copied and then cleared, so this dialog takes over the
            // card objects and destroys them in UnloadResources. The card asset paths are moved
            // into this dialog's list the same way, so this dialog releases them too.
            _cardList = new List<UIBase_CardManager.CardObjData>(card2DObjs);
            card2DObjs.Clear();

            // ロードしたリソースを格納
            _loadedResourceList.AddRange(Toolbox.ResourcesManager.CardListAssetPathList);
            Toolbox.ResourcesManager.CardListAssetPathList.Clear();
            onFinish?.Call();
        }

        /// <summary>
        /// カードの表示設定
        /// </summary>
        private void InitCardObj(CardDetailUI cardDetailDialog)
        {
            // ロードに失敗した場合が無いように、nullチェックを挟みます
            if(_cardList == null)
            {
                return;
            }

            for(int i = 0; i < _cardList.Count; i++)
            {
                var cardObject = _cardList[i].CardObj;

                // Entries without an object are skipped. Their ids then find nothing to display in
                // the reward items.
                if(cardObject == null)
                {
                    continue;
                }

                // カードは初期状態ですべて非表示.
                cardObject.SetActive(false);

                // Each card hides its count and new label and swaps its material for a texture. It
                // also gets a box collider so it can be clicked, has its depth raised by 20, and
                // is parked hidden at the origin under the pool object.
                CardListTemplate template = cardObject.GetComponent<CardListTemplate>();
                template.HideNum();
                template.ReplaceMaterialToTexture();
                template._newLabel.gameObject.SetActive(false);

                BoxCollider collider = cardObject.AddComponent<BoxCollider>();
                collider.size = CARDOBJECT_COLLIDER_SIZE;
                template.AddDepth(20);

                cardObject.transform.parent = _objCardPool.transform;
                cardObject.transform.localPosition = Vector3.zero;
                // Clicking any card opens the detail dialog created in Initalize.
                UIEventListener.Get(cardObject).onClick = cardDetailDialog.OnPushCardDetailOn;
               
            }
        }

        /// <summary>
        /// リソースの解放を行います。
        /// </summary>
        private void UnloadResources()
        {
            // Card objects are destroyed before their asset group is released.
            if(_cardList != null)
            {
                foreach (UIBase_CardManager.CardObjData data in _cardList)
                {
                    if (data.CardObj != null)
                    {
                        GameObject.Destroy(data.CardObj.gameObject);
                    }
                }
                _cardList.Clear();
            }

            Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
            _loadedResourceList.Clear();
        }

        /// <summary>
        /// 画面廃棄時の処理
        /// </summary>
        private void OnDestroy()
        {
            UnloadResources();
        }

        /// <summary>
        /// 表示更新
        /// </summary>
        /// <param name="task"></param>
        private void Show(BattlePassInfoTask task)
        {
            SetDescription(task.BattlePassGaugeInfo.CurrentLevel);

            SetAppealPoster(task.SeasonId);

            SetRewardScrollView();
        }

        /// <summary>
        /// 説明ラベルの設定
        /// </summary>
        /// <param name="level"></param>
        private void SetDescription(int level)
        {
            // The current level is inserted into the localized description text.
            _labelDescription.text = Data.SystemText.Get("BattlePass_0021", new string[] { level.ToString() });
            _labelDescription.gameObject.SetActive(true);
        }

        /// <summary>
        /// アピールポスターの設定
        /// </summary>
        /// <param name="seasonId"></param>
        private void SetAppealPoster(int seasonId)
        {
            _textureAppealPoster.mainTexture = Toolbox.ResourcesManager.LoadObject(GetAppealPosterTexturePath(seasonId, true), true) as Texture;
            _textureAppealPoster.gameObject.SetActive(true);
        }

        /// <summary>
        /// アピールポスター画像のパス取得
        /// </summary>
        /// <param name="seasonId"></param>
        /// <returns></returns>
        private string GetAppealPosterTexturePath(int seasonId, bool isFetch)
        {
            // For season 12, the file name is "12_premium_pass_appeal".
            string fileName = string.Format("{0}_premium_pass_appeal", seasonId);

            return Toolbox.ResourcesManager.GetAssetTypePath(fileName, ResourcesManager.AssetLoadPathType.BattlePass, isFetch);

        }

        /// <summary>
        /// 表示するリストの設定
        /// </summary>
        private void SetRewardScrollView()
        {
            // This is the ceiling of the reward count divided by four. For example, 9 rewards give
            // 1 + 8/4 = 3 plates and 8 give 1 + 7/4 = 2. With 0 rewards, C# integer division gives
            // 1 + (-1)/4 = 1, so one plate with no active items.
            _scrollPlateNum = 1 + (_appealRewardsList.Count - 1) / REWARD_GRID_COLUMN_SIZE;

            _rewardScrollView.SetVisiable(true);
            // InitializePlate is the per-plate callback. It fills the plate's rewards from the
            // plate index.
            _rewardScrollView.CreateScrollView(_scrollPlateNum, InitializePlate);

            // 全ての項目がスクロールビュー内に表示できる時、スクロールビューを中央寄せにする.
            if (_rewardScrollView.IsAllPlateWithinPanel())
            {
                // When every plate fits inside the panel, the plates are centered instead of left
                // at the scroll start.
                _rewardScrollView.CenteringPlate();
            }
        }

        /// <summary>
        /// プレートの初期化
        /// </summary>
        /// <param name="index"></param>
        /// <param name="plate"></param>
        private void InitializePlate(int index, GameObject plate)
        {
            // 表示数以上のときは非表示
            if (index >= _scrollPlateNum)
            {
                // A plate at an index at or past the computed plate count is hidden and left
                // unfilled.
                plate.SetActive(false);
                return;
            }

            // カラム数と表示群
            BattlePassAppealItemPlate battlePassRewardPlate = plate.GetComponent<BattlePassAppealItemPlate>();

            // 対象群抽出
            var objects = _appealRewardsList.Skip(index * REWARD_GRID_COLUMN_SIZE).Take(REWARD_GRID_COLUMN_SIZE).ToList();

            // Plate index 2 gets rewards 8 to 11. The last plate may get fewer than four, and the
            // plate hides its unused slots.
            battlePassRewardPlate.SetData(REWARD_GRID_COLUMN_SIZE, objects, _cardList, _objCardPool);
        }
    }
}
