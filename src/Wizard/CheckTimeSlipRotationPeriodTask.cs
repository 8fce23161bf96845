/*
 * Tags the task with the CheckTimeSlipRotationPeriod API type; it sets no parameters and adds no
 * parsing.
 */
using System;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// 【時渡】期間初日TOP画面 タスククラス
    /// </summary>
    public class CheckTimeSlipRotationPeriodTask : BaseTask
    {
        public CheckTimeSlipRotationPeriodTask()
        {
            type = ApiType.Type.CheckTimeSlipRotationPeriod;
        }
    }
}
