namespace Wizard
{
    public class TransitionPublishTask : BaseTask
    {
        public string Password
        {
            get;
            private set;
        }

        public TransitionPublishTask()
        {
            this.type = ApiType.Type.TransitionPublish;
        }

        /// <summary>
        /// Password stays null unless the server reports success.
        /// </summary>
        protected override int Parse()
        {
            int check_point = base.Parse();
            if (check_point != ReturnCodeDef.Success)
            {
                return check_point;
            }

            // The JSON string value is copied as is.
            this.Password = this.ResponseData["data"]["password"].ToString();
            return check_point;
        }
    }
}
