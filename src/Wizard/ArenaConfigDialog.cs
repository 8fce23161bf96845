/*
 * Runs the arena settings dialog for two-pick: the sleeve shown on its textures and whether
 * premium cards are used. Initialize wires the button and toggle, loads the current sleeve and
 * builds a hidden sleeve picker. Picking a new sleeve loads its assets and sends a config update.
 * Only after the update's callback does the dialog store the new ID and poll each frame until
 * loading has finished before setting the textures. Final sends the toggle value if it changed
 * since Initialize, then frees every sleeve asset loaded here. Sleeve IDs and the toggle value
 * live in Data.Load.data._challengeConfig.
 */
using Cute;
using static Cute.Toolbox;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Wizard
{
    using static Cute.Toolbox;
    /// <summary>
    /// 闘技場設定場
    /// </summary>
    public class ArenaConfigDialog : MonoBehaviour
    {
        #region div;Inspector
        [SerializeField]
        private UITexture[] _sleeveTextureListTwoPick;          // 二人top卓演出で使用する着せ替えテクスチャリスト
        [SerializeField]
        private UIButton _sleeveChangeButtonTwoPick;            // 二人top卓演出の着せ替え変更ボタン
        [SerializeField]
        private UIToggle _usePremiumCardToggleTwoPick;             // 二人top卓演出の課金カードを使用するトグル
        [SerializeField]
        private FilteringSleeveSelection _sleeveSelectionPrefab;// 着せ替え選択ダイアログの識別プレハブ
        #endregion
        #region div;Define
        private const int SLEEVE_SELECTION_DIALOG_DEPTH = 400;  // 着せ替え選択ダイアログの奥行き
        /// <summary>
        /// Returned by GetCurrentSleeveId for any battle type other than ColosseumTwoPick.
        /// </summary>
        private const long INVALID_SLEEVE_ID = -1;              // 無効な着せ替えID
        #endregion
        #region div;Field メンバ変数
        /// <summary>
        /// Texture polling checks this list, so an ID is only added once all of its paths are in
        /// memory.
        /// </summary>
        private List<long> _loadedSleeveIdList = new List<long>();                          // ロード済みの着せ替えIDリスト
        /// <summary>
        /// Covers every path loaded through this dialog. LoadSleeve uses it to skip duplicates, and
        /// UnloadAllSleeves frees everything in it.
        /// </summary>
        private List<string> _loadedSleeveTexturePathList = new List<string>();             // ロード済みの着せ替えテクスチャのパスリスト
        /// <summary>
        /// Compared with the picked key so that choosing the current sleeve again sends no request.
        /// </summary>
        private long _oldSleeveId = INVALID_SLEEVE_ID;                                      // 着せ替え変更ダイアログを開いた時に選択していた着せ替えID
        private FilteringImageSelection _sleeveSelection;                                   // 着せ替え選択ダイアログで表示するデータ
        /// <summary>
        /// Final compares this value with the config to decide whether to send an update.
        /// </summary>
        private bool _startUsePremiumCardToggleTwoPick;                                     // 二人top卓演出の課金カード使用トグル値(開始時)
        /// <summary>
        /// Keeps the first onChange call silent so that only later changes play a toggle sound.
        /// </summary>
        private bool _isFirstToggleChange = true;                                           // トグル切替は初回
        #endregion


        #region div;Method
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Opens a centre loading indicator, which the sleeve load callback below closes.
            UIManager.GetInstance().createInSceneCenterLoading();
            bool twoPickSleeveLoading = true;

            ///以下着せ替え設定
            UIEventListener.Get(_sleeveChangeButtonTwoPick.gameObject).onClick = OnClickSleeveChangeButtonTwoPick;

            // 課金カードを使用するトグル設定
            _isFirstToggleChange = true;
            // The value is set before the delegate is added. The delegate then writes each later
            // change back into the config.
            _usePremiumCardToggleTwoPick.value = Data.Load.data._challengeConfig.UseTwoPickPremiumCard;
            _usePremiumCardToggleTwoPick.onChange.Add(new EventDelegate(OnChangePremiumCardToggle));
            _startUsePremiumCardToggleTwoPick = Data.Load.data._challengeConfig.UseTwoPickPremiumCard;

            // 二人top卓に参加中の場合は、課金カード設定を変更できないようにする
            UIManager.SetObjectToGrey(_usePremiumCardToggleTwoPick.gameObject, Data.ArenaData.TwoPickData.isJoin);

            // 二人top卓着せ替えテクスチャロード
            LoadSleeve(GetCurrentSleeveId(DataMgr.BattleType.ColosseumTwoPick), () =>
            {
                // テクスチャを更新
                StartCoroutine(UpdateSleeveTexture(DataMgr.BattleType.ColosseumTwoPick));
                // Runs inside the load callback, so the loading indicator closes only after the
                // current sleeve's assets are in memory.
                twoPickSleeveLoading = false;

                if(!twoPickSleeveLoading){UIManager.GetInstance().closeInSceneCenterLoading();}
            });

            // 対戦競技の2人Top卓の着せ替え変更ダイアログの作成
            InitSleeveSelection();
        }
        // 2人top卓施設の最終処理
        public void Final()
        {
            // 最初に選択していた課金カードを使用するトグルと現在の値が変わっている場合は、
            // 着せ替え設定を更新する
            if (_startUsePremiumCardToggleTwoPick != Data.Load.data._challengeConfig.UseTwoPickPremiumCard)
            {
                // The request carries both the toggle value and the current two-pick sleeve ID,
                // because one update holds both settings.
                ArenaConfigUpdateTask updateConfigTask = new ArenaConfigUpdateTask();
                updateConfigTask.SetParameter(
                    Data.Load.data._challengeConfig.UseTwoPickPremiumCard,
                    Data.Load.data._challengeConfig.TwoPickSleeveId);
                UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(updateConfigTask));
            }

            // Frees every sleeve asset this dialog loaded and clears both tracking lists.
            UnloadAllSleeves();
        }

        #region div; 着せ替え関係

        // 二人Top卓の「着せ替え変更」ボタンを押した時の挙動 
        private void OnClickSleeveChangeButtonTwoPick(GameObject g)
        {
            OnClickSleeveChangeButton(DataMgr.BattleType.ColosseumTwoPick);
        }
        // 「着せ替え変更」ボタンを押した時の挙動
        private void OnClickSleeveChangeButton(DataMgr.BattleType type)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // 着せ替え変更ダイアログを開く
            OpenSleeveSelectionDialog(type);
        }

        // 「課金カードを使用する」トグルを切り替えた時の挙動
        private void OnChangePremiumCardToggle()
        {
            // Skipped on the first call after Initialize, so the first onChange plays no sound.
            if (!_isFirstToggleChange)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(_usePremiumCardToggleTwoPick.value ? Se.TYPE.SYS_TOGGLE_ON : Se.TYPE.SYS_TOGGLE_OFF);
            }

            _isFirstToggleChange = false;

            // The config takes the new value at once, but it is only sent to the server in Final
            // or with a sleeve change.
            Data.Load.data._challengeConfig.UseTwoPickPremiumCard = _usePremiumCardToggleTwoPick.value;
        }
        // 着せ替え画像をマネージャーにロードする
        private void LoadSleeve(long sleeveId, System.Action onFinish = null)
        {
            // ロードする着せ替えアセットのパスリストを作成する
            List<string> sleevePathList = CollectSleeveResourcePaths(sleeveId);

            // ロード済みのパスを除外する
            List<string> loadPathList = sleevePathList.Except(_loadedSleeveTexturePathList).ToList();
            // Paths already loaded are removed first. For example, if sleeve A loaded p1 and p2
            // and sleeve B needs p1 and p3, only p3 is loaded. If nothing is left to load, the ID
            // is marked as loaded and onFinish runs straight away.
            if (loadPathList.Count == 0)
            {// ロードするアセットが存在しない
                _loadedSleeveIdList.Add(sleeveId);
                onFinish.Call();
                return;
            }

            // 着せ替えのアセットを非同期ロード
            StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadPathList, () =>
            {
                // ロードした着せ替え情報を管理する
                _loadedSleeveIdList.Add(sleeveId);
                // Records only the newly loaded paths, which keeps each path in the list once.
                _loadedSleeveTexturePathList.AddRange(loadPathList);

                onFinish.Call();
            }, true));
        }
        // ロード済みの着せ替えアセットをすべて解放する
        private void UnloadAllSleeves()
        {
            // Frees the whole group at once. Clearing both lists afterwards means a later
            // LoadSleeve would load everything again.
            ResourcesManager.RemoveAssetGroup(_loadedSleeveTexturePathList);
            _loadedSleeveIdList.Clear();
            _loadedSleeveTexturePathList.Clear();
        }
        // 設定されている着せ替えIDからロードが必要な着せ替えアセットのパスを収集する
        private List<string> CollectSleeveResourcePaths(long sleeveId)
        {
            // 無効な着せ替えIDの場合は有効な着せ替えIDに変換
            sleeveId = ResourcesManager.GetExistingSleeveId(sleeveId);
            // The resolved ID, not the one passed in, picks both the texture path and the master
            // sleeve entry. LoadSleeve still records the ID it was given.
            string assetId = sleeveId.ToString();

            List<string> sleevePathList = new List<string>();

            // 着せ替えのパスを取得
            sleevePathList.Add(ResourcesManager.GetAssetTypePath(
                assetId, ResourcesManager.AssetLoadPathType.SleeveTexture, false));

            // 着せ替えが課金カードの場合はフレーム、レアリティのパスも取得
            var sleeve = Data.Master.SleeveMgr.Get(sleeveId);
            // Premium sleeves add their frame and rarity paths to the same list, so they load as
            // one group.
            if (sleeve.IsPremiumSleeve)
            {
                UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref sleevePathList, sleeve);
            }

            return sleevePathList;
        }

        // 着せ替え選択ダイアログの作成
        private void InitSleeveSelection()
        {
            // ダイアログを生成する
            _sleeveSelection = NGUITools.AddChild(gameObject, _sleeveSelectionPrefab.gameObject).
                GetComponent<FilteringImageSelection>();
            // Built once while Initialize runs and kept hidden. OpenSleeveSelectionDialog later
            // hands it to the dialog.
            _sleeveSelection.gameObject.SetActive(false);

            var resManager = ResourcesManager;

            // プレイヤーが獲得済みの着せ替えデータをリスト化する
            List<Sleeve> sleeveList = Data.Master.SleeveMgr.GetAcquiredList();

            // 着せ替えカテゴリリストを作成する(コンボボックスで表示するため)
            List<SleeveCategory> categoryList = Data.Master.SleeveCategoryIdDic.Values
                                               .OrderBy(category => category.Id).ToList();

            // ダイアログの初期化
            _sleeveSelection.Initialize(sleeveList.Count, categoryList.Count);

            // カテゴリデータの追加
            foreach (SleeveCategory category in categoryList)
            {
                // Categories are added in ascending ID order because of the OrderBy above.
                _sleeveSelection.AddSeries(category.Id, category.Name);
            }

            // 着せ替えデータの追加
            foreach (Sleeve sleeve in sleeveList)
            {
                // The item key is the original sleeve_id, while the preview paths use the resolved
                // ID. The key is what TryParse reads back after a pick.
                string assetId = sleeve.sleeve_id.ToString();
                long sleeveId = ResourcesManager.GetExistingSleeveId(sleeve.sleeve_id);
                Sleeve acquiredSleeve = Data.Master.SleeveMgr.Get(sleeveId);

                List<string> paths = new List<string>();

                paths.Add(resManager.GetAssetTypePath(sleeveId.ToString(),
                            ResourcesManager.AssetLoadPathType.SleeveTexture, false));
                if (acquiredSleeve.IsPremiumSleeve)
                {
                    UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref paths, acquiredSleeve);
                }

                // The two lambdas capture the loop's sleeve, letting the picker read and clear
                // that sleeve's "new" mark.
                _sleeveSelection.AddItem(assetId, sleeve._categoryId, true, paths, null, false, sleeve.sleeve_name, null,
                    () => { return sleeve.IsNew; },
                    () => { Data.Master.SleeveMgr.UnsetNew(sleeve.sleeve_id); },
                    null, null, sleeve.IsFavorite);
            }
        }

        // 着せ替え変更ダイアログを開く
        private void OpenSleeveSelectionDialog(DataMgr.BattleType type)
        {
            // The current ID is saved here, so confirming the same sleeve sends no request.
            _oldSleeveId = GetCurrentSleeveId(type);
            _sleeveSelection.SelectItemWithKey(GetCurrentSleeveId(type).ToString());

            UIManager.GetInstance().createInSceneCenterLoading();
            // Opens a centre loading indicator before creating the dialog; nothing in this method
            // closes it.
            DialogBase dialog = DialogBase.CreateFilteringImageSelectionDialog(_sleeveSelection, "Card_0146", true);
            dialog.SetPanelDepth(SLEEVE_SELECTION_DIALOG_DEPTH);

            dialog.onPushButton1 += () =>
            {
                long id;
                // A key that does not parse as a long ends the handler with no load and no
                // request.
                if (!long.TryParse(_sleeveSelection.GetSelectedItemKey(), out id))
                {
                    return;
                }

                if(id != _oldSleeveId)
                {
                    // Starts the asset load without waiting and sends the update at the same time.
                    // The texture coroutine later polls until the load has finished.
                    LoadSleeve(id);
                    SleeveConfigUpdate(type, id, code => OnSuccessChangeSleeve(code, type, id));
                }
            };
        }
        // 着せ替え設定を更新する
        private void SleeveConfigUpdate(DataMgr.BattleType type, long id, System.Action<NetworkTask.ResultCode> callBack = null)
        {
            ArenaConfigUpdateTask updateConfigTask = new ArenaConfigUpdateTask();

            // For two-pick the new ID is sent. Any other type resends the stored two-pick ID along
            // with the current toggle value.
            long sleeveIdTwo = type == DataMgr.BattleType.ColosseumTwoPick ? id : Data.Load.data._challengeConfig.TwoPickSleeveId;
            updateConfigTask.SetParameter(
                Data.Load.data._challengeConfig.UseTwoPickPremiumCard,
                sleeveIdTwo);
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(updateConfigTask, callBack));
        }
        // 着せ替え設定更新成功時の挙動
        private void OnSuccessChangeSleeve(NetworkTask.ResultCode code, DataMgr.BattleType type, long id)
        {
            // The ID is stored only here, in the update callback, so the config changes only after
            // the request returns. The result code is not checked.
            SetCurrentSleeveId(type, id);
            StartCoroutine(UpdateSleeveTexture(type));
        }
        // 2人top卓着せ替えUITextureを更新するコルーチン
        private IEnumerator UpdateSleeveTexture(DataMgr.BattleType battleType)
        {
            // Reads the ID that SetCurrentSleeveId just stored, or the one from the config while
            // Initialize runs.
            long sleeveId = GetCurrentSleeveId(battleType);
            // 着せ替えのアセットローディングが完了するまで待機
            while (!_loadedSleeveIdList.Contains(sleeveId))
            {
                // Waits one frame per loop until LoadSleeve has recorded this ID.
                yield return null;
            }

            // 着せ替えのテクスチャを設定する
            var sleeveTextureList = GetCurrentSleeveTextureList(battleType);
            // Every texture in the array gets the same sleeve, applied without the premium parts.
            for (int i = 0; i < sleeveTextureList.Length; i++)
            {
                UIManager.GetInstance().getUIBase_CardManager().SetSleeveTextureWithoutPremium(sleeveTextureList[i], sleeveId);
            }
        }

        // 現在設定されている対戦タイプごとの着せ替えIDを取得する
        private long GetCurrentSleeveId(DataMgr.BattleType battleType)
        {
            if(battleType == DataMgr.BattleType.ColosseumTwoPick)
            {
                return Data.Load.data._challengeConfig.TwoPickSleeveId;
            }

            // Only ColosseumTwoPick has a stored sleeve, so every other type gets
            // INVALID_SLEEVE_ID.
            return INVALID_SLEEVE_ID;
        }
        // 対戦タイプごとの着せ替えIDを設定する
        private void SetCurrentSleeveId(DataMgr.BattleType battleType, long sleeveId)
        {
            if (battleType == DataMgr.BattleType.ColosseumTwoPick)
            {
                Data.Load.data._challengeConfig.TwoPickSleeveId = sleeveId;
            }
        }
        // 対戦タイプに対応する着せ替えUITextureリストを取得する
        private UITexture[] GetCurrentSleeveTextureList(DataMgr.BattleType battleType)
        {
            if (battleType == DataMgr.BattleType.ColosseumTwoPick)
            {
                return _sleeveTextureListTwoPick;
            }
            // Returns null for any type other than ColosseumTwoPick.
            return null;
        }
        #endregion
        #endregion
    }
}
