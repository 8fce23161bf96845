/*
 * Fills a medium-sized dialog that describes a competition: format, open and entry periods, battle
 * and loss limits, entry and challenge counts, and entry rewards. Init sets the title and two gray
 * buttons. The first button opens the competition's announcement web view, or an error dialog when
 * no announce id is set; the second starts the tips for the rule of the current competition.
 * Rewards are shown by placing a reward prefab under the reward root, linking it to the card
 * detail dialog, and adding each entry reward with its labels hidden.
 */
using UnityEngine;

using static Wizard.Data;

// using StoryData;  (no such namespace; nothing here used it)

namespace Wizard
{
    /// <summary>
    /// 説明欄
    /// </summary>
    public class CompetitionDetail : MonoBehaviour
    {
        [SerializeField]
        private GameObject _prefabRewardDialog = null;
        [SerializeField]
        private CardDetailUI _cardDetailDialog = null;

        [SerializeField]
        private GameObject _rewardRoot = null;
        [SerializeField]
        private UILabel _formatLabel = null;
        [SerializeField]
        private UILabel _entryPeriodTimeLabel = null;
        [SerializeField]
        private UILabel _openPeriodTimeLabel = null;
        [SerializeField]
        private UILabel _maxNumLabel = null;
        [SerializeField]
        private UILabel _conditionLable = null;

        [SerializeField]
        private UILabel _entryNum = null;
        [SerializeField]
        private UILabel _tryNum = null;

        /// <summary>
        /// Error code passed to the error dialog when the competition has no announce id.
        /// </summary>
        private const int COMPETITION_ANNOUNCE_ID_NOT_SET_ERROR_CODE = 5516;

        public void Init(DialogBase inDialog, ArenaCompetition data, bool isEntry)
        {
            SystemText systemText = Data.SystemText;

            // 設定
            inDialog.SetSize(DialogBase.Size.M);
            inDialog.SetTitleLabel(systemText.Get("Common_0022"));

            // ボタン
            inDialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_GrayBtn);
            inDialog.SetButtonText(
                systemText.Get("Colosseum_0023"),
                systemText.Get("Colosseum_0025"),
                null
            );

            string formatName = "";

            // Standard and TwoPick have their own names and every other format falls back to one
            // shared name; the chosen name then goes into the format label together with a second
            // fixed text.
            switch (data.DeckFormat)
            {
                case Format.Standard:
                    formatName = systemText.Get("Common_0154");
                    break;
                case Format.TwoPick:
                    formatName = systemText.Get("Arena_0002");
                    break;
                default:
                    formatName = systemText.Get("Common_0155");
                    break;
            }

            // データセット
            _formatLabel.text = systemText.Get("Colosseum_0054", new[] { formatName }) +
                systemText.Get("Colosseum_0093");
            _openPeriodTimeLabel.text = systemText.Get("Competition_0029") + " : " +
                data.NowRoundTimeText;
            _entryPeriodTimeLabel.text = systemText.Get("Competition_0028") + " : " +
                data.EntryTimeText;
            _maxNumLabel.text = systemText.Get("Competition_0023", new[] { data.MaxBattleCount.ToString() });
            _conditionLable.text = systemText.Get("Colosseum_0104", new[] { data.MaxLoseCount.ToString() });
            _entryNum.text = systemText.Get("Colosseum_0088", new[] { data.MaxEntryCount.ToString() });
            _tryNum.text = systemText.Get("Competition_0042", new[] { data.MaxChallengeCount.ToString() });

            // お知らせボタン
            inDialog.onPushButton1 = () => {
                // Both a null and an empty announce id lead to the error dialog, never to a web
                // view.
                if (!string.IsNullOrEmpty(data.AnnounceId))
                {
                    UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(data.AnnounceId);
                }
                else
                {
                    // エラー
                    ErrorDialog.Dialog.Create(COMPETITION_ANNOUNCE_ID_NOT_SET_ERROR_CODE);
                }
            };

            // チップス
            inDialog.onPushButton2 = () => {
                // The tips type comes from the current competition in ArenaData, not from the data
                // argument, so it follows the rule of the competition loaded there.
                UIManager.GetInstance().StartFirstTips(CompetitionUtility.GetCompetitionTipsType(Data.ArenaData.CompetitionData.Rule));
            };

            // カードリワード情報
            var rewardObject = NGUITools.AddChild(_rewardRoot, _prefabRewardDialog);
            // A new reward prefab copy is added under the reward root on each Init, and it must
            // carry a RewardBase component.
            var rewardDialog = rewardObject.GetComponent<RewardBase>();
            rewardDialog.SetCardDetailUI(_cardDetailDialog);

            // Rewards are added in list order; an empty list adds none but still applies the
            // settings below.
            foreach (var reward in data.EntryRewardList)
            {
                rewardDialog.AddReward(reward);
            }

            // Reward labels are hidden and icons-only creation is turned on, so only the reward
            // icons are shown.
            rewardDialog.SetActiveRewardLabel(false);
            rewardDialog.SetOnlyIconEndCreate(true);
            // Sets the local position to (0, 0, 10), replacing any x and y offset this object had.
            transform.localPosition = Vector3.forward * 10;
        }
    }
}
