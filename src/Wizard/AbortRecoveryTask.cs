/*
 * Requests battle abort recovery with an empty parameter object and, on success, rebuilds
 * Data.BattleRecoveryInfo from the response's data object.
 */
namespace Wizard
{
    public class AbortRecoveryTask : BaseTask
    {
        public AbortRecoveryTask()
        {
            type = ApiType.Type.BattleAbortRecovery;
        }

        /// <summary>
        /// パラメータ設定
        /// </summary>
        public void SetParameter()
        {
            // The parameter type declares no fields, so the request carries only what BaseParam
            // holds.
            var param = new AbortRecoveryTaskParam();
            Params = param;
        }

        /// <summary>
        /// レスポンスデータのパース
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            var responseData = ResponseData["data"];

            // An empty data object leaves Data.BattleRecoveryInfo untouched instead of replacing
            // it with an empty one.
            if (responseData.Count != 0)
            {
                Data.BattleRecoveryInfo = new BattleRecoveryInfo(responseData);
            }

            return ret;
        }

        public class AbortRecoveryTaskParam : BaseParam
        {
            public AbortRecoveryTaskParam()
            {
            }
        }
    }
}
