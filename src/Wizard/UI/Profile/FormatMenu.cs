/*
 * Fills one format's rank panel from PlayerStaticData: a rank icon, master or battle points, a
 * gauge of progress within the rank that is hidden at grand master, and the points to the next
 * rank, hidden at max rank.
 */
using Cute;
using UnityEngine;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// フォーマットメニュー1個
    /// </summary>
    public class FormatMenu : MonoBehaviour
    {
        /// <summary>
        /// ランクのアイコン
        /// </summary>
        [SerializeField]
        private UITexture _rankIconTexture;

        /// <summary>
        /// ランクポイントの名称を表示するラベル
        /// </summary>
        [SerializeField]
        private UILabel _pointNameLabel;

        /// <summary>
        /// ランクポイントを表示するラベル
        /// </summary>
        [SerializeField]
        private UILabel _pointValueLabel;

        /// <summary>
        /// 「次まで〜」を表示するオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _nextRootObj;

        /// <summary>
        /// 次のランクまで必要なポイントを表示するラベル
        /// </summary>
        [SerializeField]
        private UILabel _pointNextValueLabel;

        /// <summary>
        /// ランクゲージを表示するオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _gaugeRootObj;

        /// <summary>
        /// ランクゲージ
        /// </summary>
        [SerializeField]
        private UIGauge _gauge;
        
        public void Init(Format format)
        {
            // アイコン設定
            var rankIconPath =
                Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(format).ToString("00"),
                    ResourcesManager.AssetLoadPathType.RankIcon_L, true);
            _rankIconTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(rankIconPath, true) as Texture;

            var nextRankPoint = PlayerStaticData.UserNextRankExp(format);

            //--------------------------------
            // ランクポイント
            //--------------------------------
            if (PlayerStaticData.IsMasterRank(format))
            {
                _pointNameLabel.text = Data.SystemText.Get("Profile_0020");
                _pointValueLabel.text = PlayerStaticData.UserMasterPoint(format).ToString();
            }
            else
            {
                _pointNameLabel.text = Data.SystemText.Get("Profile_0010");
                _pointValueLabel.text = PlayerStaticData.UserBattlePoint(format).ToString();
            }

            //--------------------------------
            // ランクポイントゲージ
            //--------------------------------
            if (PlayerStaticData.IsGrandMasterRank(format))
            {
                _gaugeRootObj.SetActive(false);
            }
            else
            {
                _gaugeRootObj.SetActive(true);

                var userRankPoint = PlayerStaticData.UserBattlePointEachRank(format);
                // Progress is points earned in this rank over earned plus remaining: 300 earned
                // with 700 to go gives 0.3. The cast keeps the division in floating point.
                _gauge.Value = (float)userRankPoint / (userRankPoint + nextRankPoint);
            }

            //--------------------------------
            // 次のランクまでのポイント
            //--------------------------------
            if (PlayerStaticData.IsMaxRank(format))
            {
                _nextRootObj.SetActive(false);
            }
            else
            {
                _nextRootObj.SetActive(true);
                _pointNextValueLabel.text = nextRankPoint.ToString();
            }
        }
    }
}
