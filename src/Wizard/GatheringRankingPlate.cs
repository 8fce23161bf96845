/*
 * Fills one ranking plate with a user's win count and rank, marks the player's own entry, and
 * picks the plate background from the rank.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    public class GatheringRankingPlate : UserPlateBase
    {
        private const string BG_RANK_1 = "ranking_plate_01";
        private const string BG_RANK_2 = "ranking_plate_02";
        private const string BG_RANK_3 = "ranking_plate_03";
        private const string BG_RANK_OTHER = "ranking_plate_common";

        [SerializeField]
        private UILabel _winCount = null;
        [SerializeField]
        private UILabel _ranking = null;
        [SerializeField]
        private GameObject _youMark = null;
        [SerializeField]
        private UISprite _bg = null;

        public void Initialize(GatheringRankingTask.RankingUserInfo userInfo)
        {
            InitializeBase(userInfo.gatheringUserInfo);
            _winCount.text = Data.SystemText.Get("Gathering_Ranking_0001", new[] { userInfo.WinCount.ToString() });
            _ranking.text = userInfo.Order.ToString();
            _youMark.SetActive(userInfo.gatheringUserInfo.IsSelf);
            // Ranks 1 to 3 get their own background sprites. Any other order, for example 4, uses
            // the common one.
            switch (userInfo.Order)
            {
                case 1: _bg.spriteName = BG_RANK_1; break;
                case 2: _bg.spriteName = BG_RANK_2; break;
                case 3: _bg.spriteName = BG_RANK_3; break;
                default: _bg.spriteName = BG_RANK_OTHER; break;
            }
        }
    }
}
