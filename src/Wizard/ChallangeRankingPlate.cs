/*
 * Fills one ranking row from a ChallangeMasterRankingInfo: season name, formatted period,
 * completion count and order number. The ranking dialog's scroll view callbacks call Initialize
 * for each row.
 */
using UnityEngine;

namespace Wizard
{
    public class ChallangeRankingPlate : MonoBehaviour
    {
        [SerializeField]
        UILabel _seasonLabel;
        
        [SerializeField]
        UILabel _seasonPeriodLabel;

        [SerializeField]
        UILabel _compleCountLabel;

        [SerializeField]
        UILabel _rankingOrderLabel;

        public void Initialize(ChallangeMasterRankingInfo info)
        {
            SystemText systemText = Data.SystemText;
            _seasonLabel.text = info.SeasonName;
            _seasonPeriodLabel.text = systemText.Get("Arena_0132", info.BeginTime, info.EndTime);
            _compleCountLabel.text = systemText.Get("Arena_0135", info.CompleteCount.ToString());
            _rankingOrderLabel.text = info.Order.ToString();
        }
    }
}
