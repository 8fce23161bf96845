/*
 * Fills one cleared-mission row with the mission text and the red ether gained, shown with a
 * leading plus, so 500 becomes "+500".
 */
using Cute;
using UnityEngine;
// using Wizard.Scripts.Network.Data.TaskData.Scenario;  (no such namespace; nothing here used it)

namespace Wizard
{
    public class RedEtherCampaignMissionLabel : MonoBehaviour
    {
        [SerializeField]
        public UILabel _missionName;

        [SerializeField]
        public UILabel _redEtherCount;

        public void Initialize(RedEtherCampaignResultData.ClearMissionInfo info)
        {
            _missionName.text = info.MissionText;
            _redEtherCount.text = "+" + info.RedEther.ToString();
        }
    }

}
