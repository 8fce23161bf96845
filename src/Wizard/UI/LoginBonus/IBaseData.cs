/*
 * Read-only data for one login bonus screen: its background and title, rewards typed from the
 * Arena task data, progress counters and next-reward flags, and its start and end dates.
 */
using System;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
    public interface IBaseData
    {
        string BgImageName { get; }

        string Title { get; }

        List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> RewardList { get; }

        int ThisTimeRewardIndex { get; }

        int ReceiveRewardCount { get; }

        bool IsExistNextTimeReward { get; }

        bool IsExistNextLap { get; }

        bool IsAllGet { get; }

        DateTime StartDate { get; }

        DateTime EndDate { get; }
    }
}
