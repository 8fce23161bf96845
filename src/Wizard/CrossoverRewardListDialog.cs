/*
 * Shows a scrollable list of crossover point rewards with a point gauge and a receive-all button.
 * Setup stores the reward list and refresh callback, builds one plate per reward, then fills the
 * point display and the button; the plates and the button both read the stored list. Pressing the
 * button sends one network request, shows the received rewards, then runs the stored refresh
 * callback so the caller can reload. OnClose releases what the plates loaded through the shared
 * resource handler.
 */
namespace Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Cute;
    using static Cute.Toolbox;

    public class CrossoverRewardListDialog : MonoBehaviour
    {
        private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
        [SerializeField]
        private SimpleScrollViewUI _scrollView = null;
        [SerializeField]
        private UILabel _pointLabel = null;
        [SerializeField]
        private UILabel _pointCompletedLabel = null;
        [SerializeField]
        private GameObject _pointAmountGaugeRoot = null;
        [SerializeField]
        private UIGauge _pointAmountGauge = null;
        [SerializeField]
        private UIButton _receiveButton = null;
        [SerializeField]
        private ResourceHandler _resourceHandler;

        private System.Action _updateAction = null;
        private List<CrossoverRewardInfo> _rewardInfoList;
        /// <summary>
        /// Counts rewards that are achieved but not yet claimed; the receive-all button is greyed
        /// when this is zero.
        /// </summary>
        private int UnreceivedRewardCount
        {
            get { return _rewardInfoList.Count(reward => reward.Status == CrossoverRewardInfo.RewardStatus.NotReceived); }
        }

        public void Setup(List<CrossoverRewardInfo> rewardInfoList, int currentPoint, int maxPoint, bool isMaster, System.Action updateAction)
        {
            _rewardInfoList = rewardInfoList;
            _updateAction = updateAction;

            // InitializePlate fills each plate with the reward at the same index, so list order is
            // display order.
            _scrollView.CreateScrollView(_rewardInfoList.Count, InitializePlate);

            // ポイントを設定する
            this.SetPoint(currentPoint, maxPoint, isMaster);
            // 報酬受け取りボタンを設定する
            this.SetReceiveAllButton();
        }

        public void OnClose()
        {
            _resourceHandler.UnloadAll();
        }

        /// <summary>
        /// When completed is true, the completed label replaces the point text, but the gauge is
        /// still shown and filled.
        /// </summary>
        private void SetPoint(int totalPoint, int maxPoint, bool completed)
        {
            _pointCompletedLabel.gameObject.SetActive(completed);
            _pointLabel.gameObject.SetActive(!completed);
            if(!completed)
            {
                _pointLabel.text = Data.SystemText.Get("MyPage_0046", new string[] { totalPoint.ToString(), maxPoint.ToString() });
            }
            _pointAmountGaugeRoot.gameObject.SetActive(true);

            // The fill ratio is clamped to 0..1 and is 0 when maxPoint is not positive, which
            // avoids dividing by zero; e.g. 30 of 120 gives 0.25, and 150 of 100 gives 1.
            _pointAmountGauge.Value = maxPoint > 0 ? Mathf.Max(Mathf.Min((float)totalPoint / maxPoint, 1f), 0) : 0;
        }

        private void SetReceiveAllButton()
        {
            _receiveButton.gameObject.SetActive(true);

            UIManager.SetObjectToGrey(
                    _receiveButton.gameObject,
                    UnreceivedRewardCount == 0);

            // Cleared first so that repeated Setup calls leave only one click handler.
            _receiveButton.onClick.Clear();
            _receiveButton.onClick.Add(new EventDelegate(() =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                    this.ReceiveAllPointRewards();
                }));
        }

        private void InitializePlate(int index, GameObject plate)
        {
            // Guards against the scroll view asking for more plates than there are rewards.
            if (index >= _rewardInfoList.Count)
            {
                return;
            }

            this.SetRewardItem(plate, _rewardInfoList[index]);
        }

        private void SetRewardItem(GameObject item, CrossoverRewardInfo reward)
        {
            var window = item.GetComponent<AchievementWindowBase>();

            // Maps reward status to the plate state: not achieved shows as running, achieved but
            // unclaimed as clear, and claimed as received; any other status leaves the plate
            // untouched.
            switch (reward.Status)
            {
                case CrossoverRewardInfo.RewardStatus.NotAchieved:
                    window.SetCrossoverReward(reward, AchievementWindowBase.AchievementType.PointRunning, _resourceHandler, _updateAction);
                    break;
                case CrossoverRewardInfo.RewardStatus.NotReceived:
                    window.SetCrossoverReward(reward, AchievementWindowBase.AchievementType.PointClear, _resourceHandler, _updateAction);
                    break;
                case CrossoverRewardInfo.RewardStatus.Received:
                    window.SetCrossoverReward(reward, AchievementWindowBase.AchievementType.PointReceived, _resourceHandler, _updateAction);
                    break;
                default:
                    break;
            }
        }
        
        private void ReceiveAllPointRewards()
        {
            var task = new CrossoverReceiveAllRankRewardsTask();
            // The completion callback shows the rewards the task reports as received, then runs
            // the refresh callback given to Setup.
            StartCoroutine(NetworkManager.Connect(task,
                    code =>
                    {
                        // 報酬の受け取りダイアログを表示
                        DialogCreator.CreateRewardReceiveDialog(task.ReceivedRewardList);
                        
                        _updateAction.Call();
                    }));
        }
    }
}
