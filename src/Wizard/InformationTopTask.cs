using System;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// おしらせ TOP画面 タスククラス
    /// </summary>
    public class InformationTopTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InformationTopTask()
        {
            type = ApiType.Type.InformationTop;
        }
        
        /// <summary>
        /// パラメータ指定
        /// </summary>
        public void SetParameter()
        {
            // The parameter object has no fields, but Params is still set to an empty object.
            InformationTopTaskParam param = new InformationTopTaskParam();
            this.Params = param;
        }

        /// <summary>
        /// 受信データ解析
        /// </summary>
        protected override int Parse()
        {
            // Nothing is read beyond what BaseTask parses; the result passes through unchanged.
            return base.Parse();
        }
        
        /// <summary>
        /// パラメータ
        /// </summary>
        public class InformationTopTaskParam : BaseParam
        {
        }
    }
}
