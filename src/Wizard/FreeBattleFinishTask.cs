/*
 * Sends a free-match result for the current format and stores the parsed outcome in
 * Data.FreeMatchFinish.data via BattleFinishResponsProcessing.
 */
namespace Wizard
{
    public class FreeBattleFinishTask : FinishTaskBase
    {
        public FreeBattleFinishTask()
        {
            switch (Data.CurrentFormat)
            {
                case Format.Rotation: type = ApiType.Type.FreeMatchFinishRotation; break;
                case Format.Unlimited: type = ApiType.Type.FreeMatchFinishUnlimited; break;
                case Format.PreRotation: type = ApiType.Type.FreeMatchFinishPreRotation; break;
				case Format.Crossover: type = ApiType.Type.FreeMatchFinishCrossover; break;
				case Format.MyRotation: type = ApiType.Type.FreeMatchFinishMyRotation; break;
				case Format.Avatar: type = ApiType.Type.FreeMatchFinishAvatar; break;
				default: break;
            }
            // Clears the previous result at construction; Data.FreeMatchFinish itself must already
            // exist, as only its data field is reset.
            Data.FreeMatchFinish.data = null;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (IsEffectiveErrorCode(result)) { return result; }

            // An empty detail is created before the data check, so a response without data still
            // leaves a non-null result.
            Data.FreeMatchFinish.data = new FreeMatchFinishDetail();
            if (!IsResponseDataExist(ResponseData)) { return result; }
            new BattleFinishResponsProcessing().Processing(ResponseData, Data.FreeMatchFinish.data);

            return result;
        }
    }
}
