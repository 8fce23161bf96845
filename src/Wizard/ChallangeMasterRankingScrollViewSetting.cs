using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// リスト再生成用のクラス
    /// </summary>
    public class ChallangeMasterRankingScrollViewSetting : MonoBehaviour
    {
        /// <summary>
        /// リスト製作に使うコライダー
        /// </summary>
        public GameObject _collider;

        // リスト本体
        public UIScrollView _scrollView;
    }
}
