/*
 * Shows the challenge history. Create requests ChallangeHistoryInfoTask, and OnReceive
 * instantiates the prefab hidden. The Initialize coroutine then loads the profile atlas, wraps the
 * object in a two-button dialog, and fills the title, period, win count, gauge and reward markers
 * from the task. The loaded atlas name is collected in _loadResource and, together with the
 * resident profile atlas, released again in OnDestroy. The dialog buttons open the config dialog
 * and the format tips without closing the history, and the ranking button opens
 * ChallangeMasterRankingDialog.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class ChallangeHistroyDialog : MonoBehaviour
    {
        /// <summary>
        /// Panel depth given to the config dialog opened from this one.
        /// </summary>
        public const int TWOPICK_CONFIG_DIALOG_DEPTH = 100;

        [SerializeField]
        UILabel _titleLabel;

        [SerializeField]
        UITable _timeLabelTable;

        [SerializeField]
        UILabel _timeLabel;

        [SerializeField]
        UITable _winCountLabelTable;

        [SerializeField]
        UILabel _totalCountLabel;

        [SerializeField]
        GameObject _completeMark;

        [SerializeField]
        UILabel _rewardCountDownLabel;

        [SerializeField]
        UIGauge _winCountGauge;

        [SerializeField]
        UIButton _rankingButton;

        // 報酬インジケーターの親
        [SerializeField]
        GameObject _indicatorRoot;

        // 報酬インジケーターの原本
        [SerializeField]
        GameObject _indicatorOriginal;

        // ゲージの大きさを判定する用
        [SerializeField]
        UISprite _gaugeSprite;

        [SerializeField]
        GameObject _rankingPrefab;

        [SerializeField]
        ArenaConfigDialog _twoPickConfigDialog;

        /// <summary>
        /// Asset names loaded by Initialize; OnDestroy removes them as one group and empties the
        /// list.
        /// </summary>
        private List<string> _loadResource = new List<string>();

        public static void Create(GameObject prefab)
        {
            ChallangeHistoryInfoTask task = new ChallangeHistoryInfoTask();
            // The dialog is built only after the request completes, so OnReceive reads a filled
            // task.
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, result =>
            {
                OnReceive(task, prefab);
            }));
        }

        public static void OnReceive(ChallangeHistoryInfoTask task, GameObject prefab)
        {
            var historyDialog = GameObject.Instantiate(prefab).GetComponent<ChallangeHistroyDialog>();
            // Kept inactive until Initialize has loaded the atlas and switches it on.
            historyDialog.gameObject.SetActive(false);
            // The coroutine runs on UIManager because Unity does not start coroutines on
            // components of an inactive GameObject.
            UIManager.GetInstance().StartCoroutine(historyDialog.Initialize(task));
        }

        IEnumerator Initialize(ChallangeHistoryInfoTask task)
        {
            // 継続のアトラスを先に読んでおくとシーンロード後に読み込まれないもの（トロフィーとか）が綺麗に表示されるのでここで読んでおく
            var profileAtlasName = UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Profile);
            // Waits for the asynchronous load before continuing, so the atlas is present before
            // the dialog is shown.
            yield return UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetAsync(profileAtlasName));
            _loadResource.Add(profileAtlasName);

            profileAtlasName = UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Profile, null, true);
            UIManager.GetInstance().AddResidentAtlas(UIAtlasManager.AssetBundleNames.Profile);

            gameObject.SetActive(true);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetObj(gameObject);
            SystemText systemText = Data.SystemText;
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_GrayBtn);
            dialog.SetTitleLabel(systemText.Get("Common_0022"));
            dialog.SetButtonText(systemText.Get("Common_0209"), systemText.Get("Colosseum_0025"), null);
            dialog.SetButtonDelegate(() => OnClickSettingButton(), () => OnClickTipsButton(), null, null);
            // Both buttons leave the history dialog open; they only open another dialog on top of
            // it.
            dialog.isNotCloseWindowButton1 = true;
            dialog.isNotCloseWindowButton2 = true;

            // For example, 5 wins with a maximum of 5 counts as clear and swaps the count label
            // for the complete mark.
            bool isClear = task.TwoPickWinCount >= task.MaxWinCount;

            _totalCountLabel.gameObject.SetActive(!isClear);
            _completeMark.SetActive(isClear);
            _titleLabel.text = task.ChallangeName;
            _timeLabel.text = systemText.Get("System_0064", task.BeginTime, task.EndTime);
            _totalCountLabel.text = systemText.Get("Arena_0137", task.TwoPickWinCount.ToString(), task.MaxWinCount.ToString());

            _rewardCountDownLabel.gameObject.SetActive(!isClear);
            // For 3 of 5 wins this shows 2; the label is hidden once cleared.
            _rewardCountDownLabel.text = systemText.Get("Arena_0134", (task.MaxWinCount - task.TwoPickWinCount).ToString());

            // ゲージの更新
            var gain = (float)task.TwoPickWinCount / (float)task.MaxWinCount;
            // Float division gives the fill ratio, e.g. 3 of 5 wins gives 0.6.
            _winCountGauge.Value = gain;

            // 報酬の場所のインジケーターを表示
            InitializeRewardIndicator(task);

            UIManager.GetInstance().AttachAtlas(gameObject);

            // Yields one frame after the labels are filled, and only then repositions the tables.
            yield return null;

            _winCountLabelTable.Reposition();
            _timeLabelTable.Reposition();
        }

        private void OnDestroy()
        {
            // ダイアログが閉じられると継続アトラスも基本的に開放する
            UIManager.GetInstance().RemoveResidentAtlas(UIAtlasManager.AssetBundleNames.Profile);
            // Releases what Initialize loaded; the RemoveResidentAtlas call above pairs with the
            // AddResidentAtlas call there.
            ResourcesManager.RemoveAssetGroup(_loadResource);
            _loadResource.Clear();
        }

        /// <summary>
        /// Places one marker copy per reward step along the gauge, skipping the step equal to
        /// MaxWinCount. The x position uses integer arithmetic: a 400-wide sprite with step 3 of 7
        /// gives 1200 / 7 = 171.
        /// </summary>
        void InitializeRewardIndicator(ChallangeHistoryInfoTask task)
        {
            var maxWidth = _gaugeSprite.width;

            foreach (int rewardStep in task.RewardStep)
            {
                // 最終ステップには出さないように
                if (rewardStep != task.MaxWinCount)
                {
                    var indicator = NGUITools.AddChild(_indicatorRoot, _indicatorOriginal);
                    Vector3 position = indicator.transform.localPosition;
                    position.x = maxWidth * rewardStep / task.MaxWinCount;
                    indicator.transform.localPosition = position;
                }
            }
            // The template is hidden after copying, so only the placed copies stay visible.
            _indicatorOriginal.SetActive(false);
        }

        void Start()
        {
            _rankingButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickRankingButton();
            }));
        }

        void OnClickRankingButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            ChallangeMasterRankingDialog.Create(_rankingPrefab);
        }

        private void OnClickTipsButton()
        {
            // Chooses the tips by the current challenge format. Chaos also passes ChaosNum, and
            // any other format falls back to the generic two-pick tips.
            switch(Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat)
            {
                case TwoPickFormat.Cube:
                    UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.ChallengeTwoPickCube);
                    break;

                case TwoPickFormat.Chaos:
                    UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.ChallengeTwoPickChaos, null, 0, Data.ArenaData.TwoPickData.ChallengeData.ChaosNum);
                    break;


                default:
                    UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.ChallengeTwoPick);
                    break;
            }
        }

        private void OnClickSettingButton()
        {
            CreateArenaConfigDialog();
        }

        private void CreateArenaConfigDialog()
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("Colosseum_0120"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

            // Makes a fresh copy from the serialized component on each click; Initialize runs
            // before the copy is attached to the dialog.
            ArenaConfigDialog arenaConfigDialog = Instantiate(_twoPickConfigDialog);
            arenaConfigDialog.Initialize();
            dialog.SetObj(arenaConfigDialog.gameObject);
            dialog.SetPanelDepth(TWOPICK_CONFIG_DIALOG_DEPTH);

            // Final runs when the wrapping dialog closes, pairing with Initialize above.
            dialog.OnClose += () =>
            {
                arenaConfigDialog.Final();
            };
        }
    }
}
