/*
 * Claims boss-rush rewards. It lists them from rewards and updates held goods counts from the
 * separate reward_list key.
 */
using System;
using System.Collections.Generic;

using LitJson;

namespace Wizard
{
  public class BossRushReceiveRewardTask : BaseTask
  {
    public List<ReceivedReward> RewardList { get; private set; }
    public bool IsSecretBossAppear { get; private set; }

    public BossRushReceiveRewardTask()
    {
      type = ApiType.Type.BossRushReceiveReward;
    }

    protected override int Parse()
    {
      int ret = base.Parse();

      if (ret != ReturnCodeDef.Success)
        return ret;

      var data = ResponseData["data"];

      // Built fresh on each successful Parse and null before one.
      this.RewardList = new List<ReceivedReward>();
      for (int i = 0; i < data["rewards"].Count; i++)
      {
        ReceivedReward reward = new ReceivedReward(data["rewards"][i]);
        this.RewardList.Add(reward);
      }

      PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);

      // A missing flag reads as false.
      this.IsSecretBossAppear = data.GetValueOrDefault("is_play_hidden_boss_appear_animation", false);

      return ret;
    }
  }
}
