/*
 * Retires a mission by id. SetParameter packs the id into the request parameters, and on a
 * successful response Parse rebuilds the cached mission info from the returned data.
 */
namespace Wizard
{
    public class MissionRetireTask : BaseTask
    {
        public class MissionRetireTaskParam : BaseParam
        {
            public int id = 0;

            public MissionRetireTaskParam() { }
        }

        public MissionRetireTask()
        {
            type = ApiType.Type.MissionRetire;
        }

        public void SetParameter(int id)
        {
            MissionRetireTaskParam param = new MissionRetireTaskParam();
            param.id = id;
            Params = param;
        }

        protected override int Parse()
        {
            // On any non-NORMAL code, the cached mission info is left untouched.
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;

            Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);

            return ret;
        }
    }
}
