/*
 * Fills one row of the past master-ranking list from a single season record. The row shows the
 * season name and term, the score, and the rank, or "- " when there is none. It switches between
 * the before-calculation and after-calculation groups using isCalculated, and between the rank and
 * no-rank groups using the master rank id. The rank icon and name are loaded only when that id is
 * positive.
 */
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// 過去ランキングのmenuを生成する
    /// </summary>
    public class PastMasterRankingItem : MonoBehaviour
    {
        /// <summary>
        /// ランキング未取得時の文言
        /// </summary>
        private const string NOT_RANKED_TEXT = "- ";
        
        /// <summary>シーズン名用のIDを入れる</summary>
        [SerializeField]
        private UILabel _seasonNameLabel;
        
        /// <summary>シーズン開催日時用のIDを入れる</summary>
        [SerializeField]
        private UILabel _seasonTermLabel;

        /// <summary>マスターポイント値用のIDを入れる</summary>
        [SerializeField]
        private UILabel _masterPointValueLabel;
        
        /// <summary>マスターポイントランキング順位用のIDを入れる</summary>
        [SerializeField]
        private UILabel _masterRankingLabel;
        
        /// <summary>マスターランクアイコン画像用</summary>
        [SerializeField]
        private UITexture _rankIconTexture;

        /// <summary>マスターランク名用</summary>
        [SerializeField]
        private UILabel _rankNameLabel;
        
        /// <summary>計算済みか判別するルート</summary>
        [SerializeField]
        private GameObject _beforeCalculationRoot;
        
        /// <summary>
        /// This is the group shown once the season's ranking is calculated; Setup keeps exactly one
        /// of it and _beforeCalculationRoot active.
        /// </summary>
        [SerializeField]
        private GameObject _afterCalculationRoot;
        
        /// <summary>マスターランク存在の判別ルート</summary>
        [SerializeField]
        private GameObject _masterRankRoot;
        
        /// <summary>マスターランクがない時の表示</summary>
        [SerializeField]
        private GameObject _noRankRoot;
        
        /// <summary>Setup</summary>
        public void Setup(MyMasterRanking ranking)
        {
            _seasonNameLabel.text = Data.Master.GetMasterRankingSeasonText(ranking.periodNum);
            _seasonTermLabel.text = ConvertTime.GetLocalPeriod(ranking.beginTime, ranking.endTime, ConvertTime.FORMAT.TIME_DATE_LONG);
            // The score is written even when the season is not calculated; the calculation roots
            // decide which group is visible.
            _masterPointValueLabel.text = ranking.score.ToString();
            // A rank of 0 or less shows the not-ranked text.
            _masterRankingLabel.text = ranking.rank > 0 ? ranking.rank.ToString() : NOT_RANKED_TEXT;

            var rankingIsNotCalculated = !ranking.isCalculated;
            _beforeCalculationRoot.SetActive(rankingIsNotCalculated);
            _afterCalculationRoot.SetActive(!rankingIsNotCalculated);

            // A master rank id of 0 or less counts as no master rank and shows the no-rank group.
            var isMasterRank = ranking._masterRankId > 0;
            _masterRankRoot.SetActive(isMasterRank);
            _noRankRoot.SetActive(!isMasterRank);

            if (isMasterRank)
            {
                // The icon path uses the two-digit rank id, so id 26 loads "26" and id 5 loads
                // "05".
                string texPath = Toolbox.ResourcesManager.GetAssetTypePath(ranking._masterRankId.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, true);
                _rankIconTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(texPath);

                var rankName = Data.Load.data.RankInfoList.Find(x => x.RankId == ranking._masterRankId).rank_name;
                _rankNameLabel.text = Data.SystemText.Get(rankName);
            }
        }
    }
}
