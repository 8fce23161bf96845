/*
 * Reads a two-pick arena run's per-battle outcomes and win count from JSON.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
    public class BattleResult
    {
        public List<bool> resultList = new List<bool>();

        public int winCount;

        public BattleResult()
        {
        }

        public BattleResult(JsonData data)
        {
            // There is no null check, so data must be non-null and contain result_list.
            var jasonData = data["result_list"];
            resultList = new List<bool>();
            for (int i = 0; i < jasonData.Count; i++)
            {
                // Only the value 1 counts as a win. Example: [1,0,2] becomes [true,false,false].
                var battleResult = jasonData[i].ToInt() == 1;
                resultList.Add(battleResult);
            }

            winCount = data["win_count"].ToInt();
        }
    }
}
