/*
 * Builds the parameter handed to the Crossover portal scene. CreateParam turns a status into
 * IsSkipFirstTips, which is true only when the status equals IS_SKIP_FIRST_TIPS_STATUS.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// クロスオーバーポータルに渡すパラメータクラス.
    /// </summary>
    public class CrossoverPortalParam
    {
        #region Constants

        /// <summary>
        /// 初回ガイド表示済みステータス.
        /// </summary>
        private const int IS_SKIP_FIRST_TIPS_STATUS = 1; // 初回ガイド

        #endregion

        #region Properties

        public bool IsSkipFirstTips { get; set; }

        #endregion

        #region Public Method

        /// <summary>
        /// クロスオーバーポータルに渡すパラメータを生成する.
        /// </summary>
        /// <param name="status"></param>
        public static CrossoverPortalParam CreateParam(int? status)
        {
            var param = new CrossoverPortalParam();

            // A null status and any other value leave IsSkipFirstTips false, so the portal shows
            // its first-visit guide.
            if (status.HasValue)
            {
                if (status.Value == IS_SKIP_FIRST_TIPS_STATUS)
                {
                    param.IsSkipFirstTips = true;
                }
            }

            return param;
        }

        #endregion
    }
}
