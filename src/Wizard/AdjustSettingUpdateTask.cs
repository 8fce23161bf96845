/*
 * Sends the AdjustSettingUpdate request with one flag: SetParameter turns the bool into the 0 or 1
 * integer the request carries and stores it as the task's Params.
 */
using Cute;
using System;

namespace Wizard
{
	/// <summary>
	/// 広告スイッチ更新タスク
	/// </summary>
	public class AdjustSettingUpdateTask : BaseTask
	{
        /// <summary>
		/// コンストラクタ
		/// </summary>
		public AdjustSettingUpdateTask()
		{
			type = ApiType.Type.AdjustSettingUpdate;
		}

        /// <summary>
		/// パラメータを設定する
		/// </summary>
		/// <param name="arrow">アロー情報可否</param>
		public void SetParameter(bool arrow)
        {
            TaskParam param = new TaskParam();
            // true is sent as 1 and false as 0.
            param.is_allow_send_adjust = arrow ? 1 : 0;
            Params = param;
        }

        public class TaskParam : BaseParam
        {
            public int is_allow_send_adjust;
        }
    }
}
