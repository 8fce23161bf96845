namespace Wizard
{
    /// <summary>
    /// ダウンロード完了通知API
    /// </summary>
    public class DownloadFinishTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DownloadFinishTask()
        {
            // This sets only the API type, sending no parameters and parsing nothing beyond
            // BaseTask.
            type = ApiType.Type.DownloadFinish;
        }
    }
}
