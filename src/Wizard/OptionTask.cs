namespace Wizard
{
    /// <summary>
    /// クライアントキャッシュクリアAPI
    /// </summary>
    public class ClientCacheClearTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ClientCacheClearTask()
        {
            // This sets only the API type, with no parameters and no response handling of its own.
            type = ApiType.Type.ClientCacheClear;
        }
    }

    /// <summary>
    /// 端末データ削除API
    /// </summary>
    public class DeleteUserDataTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteUserDataTask()
        {
            // This sets only the API type and relies on BaseTask for the request and the result.
            type = ApiType.Type.DeleteUserData;
        }
    }
}
