using System;
using LitJson;

namespace Wizard
{
    /// <summary> おしらせ詳細 タスククラス </summary>
    public class InformationDetailTask : BaseTask
    {
        /// <summary> コンストラクタ </summary>
        public InformationDetailTask()
        {
            type = ApiType.Type.InformationDetail;
        }
        
        /// <summary> パラメータ指定 </summary>
        public void SetParameter()
        {
            // The parameter object has no fields, but Params is still set.
            InformationDetailTaskParam param = new InformationDetailTaskParam();
            this.Params = param;
        }

        /// <summary> 受信データ解析</summary>
        protected override int Parse()
        {
            // Nothing is read beyond what BaseTask parses.
            return base.Parse();
        }
        
        /// <summary> パラメータ </summary>
        public class InformationDetailTaskParam : BaseParam
        {
        }
    }
}
