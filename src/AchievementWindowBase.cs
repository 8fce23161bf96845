using System;
using UnityEngine;
using Wizard;

/// <summary>
/// One plate of the mission, achievement and reward lists (missions, lottery and bingo missions,
/// crossover rank rewards, red ether rewards): the title, the progress and its gauge, the reward,
/// and whether it is cleared or received. A plate can carry a receive button.
/// </summary>
public class AchievementWindowBase : MonoBehaviour
{
    public enum AchievementType
    {
        Running,
        Clear,
        Received,
        PointRunning,
        PointClear,
        PointReceived,
    }

    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UILabel _labelProgress;
    [SerializeField] private UIGauge _gauge;
    [SerializeField] private GameObject _gaugeRoot;
    [SerializeField] private UITexture _rewardTexture;
    [SerializeField] private UILabel _labelReward;
    [SerializeField] private GameObject _clearMark;
    [SerializeField] private GameObject _receivedMark;
    [SerializeField] private GameObject _separatorLine;
    [SerializeField] private UIButton _receiveButton;
    public UILabel _labelMissionPeriod;

    public AchievementType Type { get; private set; }

    /// <summary>
    /// A mission of the player (mission screen, battle result, beginner missions) with its reward;
    /// an achieved one not yet received can be received with the plate's button.
    /// </summary>
    public void SetMission(UserMission mission, ResourceHandler resourceHandler, bool isReceived, bool isShowSeparator, bool isShowPeriod = false)
    {
        SetTitle(mission.achieved_message);
        SetProgress(0, 0, false);
        SetActive(_labelMissionPeriod != null ? _labelMissionPeriod.gameObject : null, isShowPeriod);
        AchievementType state = isReceived || mission.is_received ? AchievementType.Received : (mission.is_achieved ? AchievementType.Clear : AchievementType.Running);
        SetState(state);
        SetActive(_separatorLine, isShowSeparator);
        if (mission.reward_type == UserGoods.Type.None)
        {
            SetRewardVisible(false);
        }
        else
        {
            SetReward(mission.reward_type, mission.reward_detail_id, mission.reward_number, resourceHandler);
        }
        if (_receiveButton != null)
        {
            _receiveButton.gameObject.SetActive(state == AchievementType.Clear);
            _receiveButton.onClick.Clear();
            _receiveButton.onClick.Add(new EventDelegate(() => ReceiveMissionReward(mission)));
        }
    }

    /// <summary>A lottery mission: the count done of the count needed, and its reward.</summary>
    public void SetLottery(Wizard.Lottery.LotteryMissionData mission, bool isShowSeparator)
    {
        SetTitle(mission.MissionTitle);
        SetProgress(mission.MissionCurrent, mission.MissionMax, true);
        SetReward(mission.UserGoodsType, mission.ItemId, mission.ItemCount, null);
        SetState(mission.MissionCurrent >= mission.MissionMax ? AchievementType.Clear : AchievementType.Running);
        SetActive(_separatorLine, isShowSeparator);
        if (_labelMissionPeriod != null && mission.EndTime != null)
        {
            _labelMissionPeriod.text = mission.EndTime.GetShowText();
        }
    }

    public void SetBingoMission(Wizard.Bingo.BingoInfoTask.BingoMissionData mission, bool isShowSeparator, ResourceHandler resourceHandler)
    {
        SetTitle(mission.MissionTitle);
        SetProgress(mission.MissionCurrent, mission.MissionMax, true);
        SetReward(mission.Reward, resourceHandler);
        SetState(mission.IsCleared ? AchievementType.Clear : AchievementType.Running);
        SetActive(_separatorLine, isShowSeparator);
    }

    /// <summary>A bingo line's reward, shown received once its line's reward was given.</summary>
    public void SetBingoRewardDetails(ReceivedReward reward, bool isShowSeparator, ResourceHandler resourceHandler)
    {
        SetTitle(UserGoods.getUserGoodsName((UserGoods.Type)reward.reward_type, reward.rewardUserGoodsId));
        SetProgress(0, 0, false);
        SetReward(reward, resourceHandler);
        SetState(reward.isReceived ? AchievementType.Received : AchievementType.Running);
        SetActive(_separatorLine, isShowSeparator);
    }

    /// <summary>
    /// The reward of completing so many bingo lines; the draw that completes the line gives it
    /// (bingo/draw's line_reward_list), so the plate has no receive button.
    /// </summary>
    public void SetBingoSideBarRewards(string lineNum, ReceivedReward reward, bool isCleared, bool isShowSeparator, ResourceHandler resourceHandler)
    {
        SetTitle(lineNum);
        SetProgress(0, 0, false);
        SetReward(reward, resourceHandler);
        SetState(isCleared ? AchievementType.Clear : AchievementType.Running);
        SetActive(_separatorLine, isShowSeparator);
    }

    /// <summary>
    /// A crossover rank reward; a cleared one can be received with its button, after which
    /// onReceived runs (the list refreshes).
    /// </summary>
    public void SetCrossoverReward(CrossoverRewardInfo reward, AchievementType type, ResourceHandler resourceHandler, Action onReceived)
    {
        SetTitle("Rank " + reward.Rank);
        SetProgress(0, 0, false);
        SetReward((UserGoods.Type)reward.RewardType, reward.RewardDetailId, reward.RewardCount, resourceHandler);
        SetState(type);
        if (_receiveButton != null)
        {
            _receiveButton.gameObject.SetActive(type == AchievementType.PointClear);
            _receiveButton.onClick.Clear();
            _receiveButton.onClick.Add(new EventDelegate(() => ReceiveCrossoverReward(reward, onReceived)));
        }
    }

    public void SetRedEtherMission(RedEtherCampaignRewardData reward, ResourceHandler resourceHandler)
    {
        SetTitle(reward.MissionText);
        SetProgress(0, 0, false);
        SetReward(reward.UserGoodsType, 0, reward.ItemCount, resourceHandler);
        SetState(reward.IsCleared ? AchievementType.Clear : AchievementType.Running);
    }

    /// <summary>
    /// A practice puzzle mission: puzzles cleared of those it asks for, and its reward. A received
    /// mission shows as received; otherwise a cleared one shows as clear.
    /// </summary>
    public void SetPracticePuzzleMission(Wizard.PracticePuzzleMissionData mission, ResourceHandler resourceHandler, bool isReceived, bool isShowSeparator, bool isShowPeriod = false)
    {
        SetTitle(mission.Name);
        SetProgress(mission.CurrentClearCount, mission.TotalMissionCount, true);
        SetReward(mission.UserGoodsType, mission.ItemId, mission.ItemCount, resourceHandler);
        SetState(isReceived ? AchievementType.Received : (mission.IsCleared ? AchievementType.Clear : AchievementType.Running));
        SetActive(_labelMissionPeriod != null ? _labelMissionPeriod.gameObject : null, isShowPeriod);
        SetActive(_separatorLine, isShowSeparator);
    }

    /// <summary>
    /// A line of the item acquisition history: why the item came, the item and count got, and
    /// when (in the player's time).
    /// </summary>
    public void SetHistoryItem(Wizard.Scripts.Network.Data.TableData.ItemAcquireHistory history, bool isShowSeparator, ResourceHandler resourceHandler)
    {
        SetTitle(history.Message);
        SetProgress(0, 0, false);
        SetReward((UserGoods.Type)history.RewardType, history.RewardDetailId, history.Number, resourceHandler);
        SetState(AchievementType.Received);
        if (_labelMissionPeriod != null)
        {
            _labelMissionPeriod.text = Wizard.ConvertTime.ToLocal(history.AcquiredTime, Wizard.ConvertTime.FORMAT.TIME_DATE_SHORT);
        }
        SetActive(_labelMissionPeriod != null ? _labelMissionPeriod.gameObject : null, true);
        SetActive(_separatorLine, isShowSeparator);
    }

    public void SetActiveGaugeUI(bool isActive)
    {
        SetActive(_gaugeRoot != null ? _gaugeRoot : (_gauge != null ? _gauge.gameObject : null), isActive);
        SetActive(_labelProgress != null ? _labelProgress.gameObject : null, isActive);
    }

    private void ReceiveCrossoverReward(CrossoverRewardInfo reward, Action onReceived)
    {
        var task = new CrossoverReceiveRankRewardTask();
        task.SetParameter(reward.RewardId);
        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) =>
        {
            SetState(AchievementType.PointReceived);
            if (_receiveButton != null)
            {
                _receiveButton.gameObject.SetActive(false);
            }
            if (onReceived != null)
            {
                onReceived();
            }
        }));
    }

    /// <summary>
    /// Receives an achieved mission's reward (it goes to the present box); the plate then shows
    /// it received.
    /// </summary>
    private void ReceiveMissionReward(UserMission mission)
    {
        _receiveButton.gameObject.SetActive(false);
        var task = new AchievementReceiveRewardTask();
        task.SetParameter(mission.achievement_type, mission.level);
        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) =>
        {
            mission.is_received = true;
            SetState(AchievementType.Received);
        }));
    }

    private void SetTitle(string title)
    {
        if (_labelTitle != null)
        {
            _labelTitle.text = title ?? string.Empty;
        }
    }

    private void SetProgress(int current, int max, bool isShow)
    {
        SetActiveGaugeUI(isShow);
        if (!isShow)
        {
            return;
        }
        if (_labelProgress != null)
        {
            _labelProgress.text = Mathf.Min(current, max) + "/" + max;
        }
        if (_gauge != null)
        {
            _gauge.Value = max > 0 ? Mathf.Clamp01((float)current / max) : 0f;
        }
    }

    private void SetReward(ReceivedReward reward, ResourceHandler resourceHandler)
    {
        if (reward == null)
        {
            SetRewardVisible(false);
            return;
        }
        SetReward((UserGoods.Type)reward.reward_type, reward.rewardUserGoodsId, reward.reward_count, resourceHandler);
    }

    private void SetReward(UserGoods.Type type, long goodsId, int rewardNum, ResourceHandler resourceHandler)
    {
        SetRewardVisible(true);
        if (_labelReward != null)
        {
            _labelReward.text = UserGoods.getUserGoodsName(type, goodsId) + " ×" + rewardNum;
        }
        if (_rewardTexture == null)
        {
            return;
        }
        string path = UserGoods.GetUserGoodsImageName(type, goodsId);
        if (resourceHandler != null)
        {
            resourceHandler.Add(path, () => _rewardTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(path, true, false) as Texture);
        }
        else
        {
            _rewardTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(path, true, false) as Texture;
        }
    }

    private void SetRewardVisible(bool isVisible)
    {
        SetActive(_rewardTexture != null ? _rewardTexture.gameObject : null, isVisible);
        SetActive(_labelReward != null ? _labelReward.gameObject : null, isVisible);
    }

    private void SetState(AchievementType type)
    {
        Type = type;
        bool isClear = type == AchievementType.Clear || type == AchievementType.PointClear;
        bool isReceived = type == AchievementType.Received || type == AchievementType.PointReceived;
        SetActive(_clearMark, isClear);
        SetActive(_receivedMark, isReceived);
        // The receive button shows only where a setter wires it, after this.
        SetActive(_receiveButton != null ? _receiveButton.gameObject : null, false);
    }

    private static void SetActive(GameObject obj, bool active)
    {
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }
}
