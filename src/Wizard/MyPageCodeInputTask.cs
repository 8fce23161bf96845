/*
 * Submits a serial code and reports through IsComplete whether the response marked it complete.
 */
namespace Wizard
{
    public class MyPageCodeInputTask : BaseTask
    {
        public class MyPageCodeInputTaskParam : BaseParam
        {
            public string serial_code = "";

            public MyPageCodeInputTaskParam() { }
        }

        /// <summary>
        /// Stays false until a successful Parse sets it; a failed response leaves the previous
        /// value in place.
        /// </summary>
        public bool IsComplete { get; private set; }

        public MyPageCodeInputTask()
        {
            type = ApiType.Type.MyPageCodeInput;
        }

        public void SetParameter(string inCode)
        {
            MyPageCodeInputTaskParam tempParam = new MyPageCodeInputTaskParam();
            tempParam.serial_code = inCode;
            Params = tempParam;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;

            // Only is_complete is read from the response data.
            IsComplete = ResponseData["data"]["is_complete"].ToBoolean();

            return ret;
        }
    }
}
