/*
 * Sends the chosen my-page background setting: a selection type, a single id and a list of ids.
 * There is no Parse override, so only the base response handling runs.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// マイページバック背景変更
    /// </summary>
    public class MyPageSettingUpdateTask : BaseTask
    {
        public class TaskParam : BaseParam
        {
            public int select_type;
            public string mypage_id;
            public string[] mypage_id_list;

            public TaskParam() { }
        }

        public MyPageSettingUpdateTask()
        {
            type = ApiType.Type.MyPageSettingUpdate;
        }

        public void SetParameter(MyPageDetail.BGType type, string id, List<string> randomList)
        {
           TaskParam param = new TaskParam();
           param.select_type = (int)type;
           param.mypage_id = id;
           // The list is copied into an array, so later changes to randomList do not affect the
           // parameters already set.
           param.mypage_id_list = randomList.ToArray();
           Params = param;
        }
    }
}
