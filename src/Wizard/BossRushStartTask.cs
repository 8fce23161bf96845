/*
 * Starts a boss-rush battle from lobby data given at construction. On success, it stores the
 * lobby's abilities, boss skill and lives as the special battle setting.
 */
using System;
using System.Collections.Generic;

using LitJson;
using System.Linq;

namespace Wizard
{
  public class BossRushStartTask : BaseTask
  {
    private BossRushLobbyData _lobbyData;

    public BossRushStartTask(BossRushLobbyData data)
    {
      type = ApiType.Type.BossRushStart;
      _lobbyData = data;
    }
    protected override int Parse()
    {
      var ret = base.Parse();

      DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
      // Cleared before the result check, so a failed request also drops the settings.
      dataMgr.ClearSpecialBattleSettingInfo();
      if (ret != ReturnCodeDef.Success)
        return ret;

      var skillList = new List<string>();
      for (int i = 0; i < _lobbyData.AbilityList.Count; i++)
      {
        skillList.Add(_lobbyData.AbilityList.ElementAt(i).Skill);
      }
      // Ability skills are joined with commas, and current and maximum life come from the lobby
      // data.
      dataMgr.SetSpecialBattleSetting(null, string.Join(",", skillList), _lobbyData.CurrentBattleBossData.Skill, 0, 0, _lobbyData.CurrentLife, _lobbyData.MaxLife, _lobbyData.CurrentBattleBossData.Life, "", "", "", "", "", 0, false, 0);
      // mission_parameter is indexed without a presence check, unlike in the hidden battle start.
      dataMgr.SetMissionNecessaryInformation(ResponseData["data"]["mission_parameter"]);
      return ret;
    }
  }
}
