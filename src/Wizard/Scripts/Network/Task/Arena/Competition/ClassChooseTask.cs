/*
 * Competition class-choose request that sends class_id. On success it wraps the whole response
 * data object in a Competition2PickData stored in the public _data field.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.Scripts.Network.Task.Arena.Competition
{
    // 2PickモードClassChooseタスク.
    public class ClassChooseTask : BaseTask
    {
        /// <summary>
        /// This field stays null until Parse succeeds, because a failed result returns before the
        /// assignment.
        /// </summary>
        public Competition2PickData _data;

        // 引数
        public class CompetitionClassChooseTaskParam : BaseParam
        {
            public int class_id;
        }


        public ClassChooseTask() : base()
        {
            type = ApiType.Type.CompetitionClassChoose;
        }

        public void SetParameter(int class_id)
        {
            CompetitionClassChooseTaskParam param = new CompetitionClassChooseTaskParam();

            param.class_id = class_id;

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            JsonData data = ResponseData["data"];
            
            _data = new Competition2PickData(data, 0);

            return result;
        }
    }
}
