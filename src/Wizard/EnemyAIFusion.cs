namespace Wizard
{
    /// <summary>
    /// 融合AIクラス
    /// </summary>
    public class EnemyAIFusion
    {
        /// <summary>
        /// 敵AI
        /// </summary>
        private EnemyAI _ai;

        /// <summary>
        /// カードの融合の状況情報
        /// </summary>
        private AIFusionSituationInfo _fusionSituation;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ai"> 敵AI </param>
        public EnemyAIFusion(EnemyAI ai)
        {
            _ai = ai;
            _fusionSituation = null;
        }

        /// <summary>
        /// 反復開始初期化
        /// </summary>
        public void InitOnIterationStart()
        {
            // Clearing here makes FusionAI return false until SetFusionSituation is called again,
            // so a fusion situation from an earlier iteration is never acted on.
            _fusionSituation = null;
        }

        /// <summary>
        /// AI発動.対象選択から実行させる
        /// </summary>
        /// <returns>融合AIを発動できたかどうか</returns>
        public bool FusionAI()
        {
            //融合AIを発動できなかった
            if (_fusionSituation == null) return false;

            // The stored situation is not cleared, so calling this again repeats the same target
            // selection tagged as FUSION.
            _ai.OprTargetSelect(_fusionSituation.Actor, _fusionSituation.SelectedTargets, AIOperationType.FUSION);
            return true;
        }

        /// <summary>
        /// カードの融合の状況情報 
        /// </summary>
        /// <param name="situation"> カードの融合の状況情報</param>
        public void SetFusionSituation(AIFusionSituationInfo situation)
        {
            _fusionSituation = situation;
        }
    }
}
