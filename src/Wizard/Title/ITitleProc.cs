namespace Wizard.Title
{
    /// <summary>
    /// タイトル処理する個別クラスのインターフェース
    /// </summary>
    public interface ITitleProc
    {
        /// <summary>
        /// 処理が終了したか
        /// </summary>
        bool IsFinished { get; }

        /// <summary>
        /// 処理がキャンセルされたか
        /// キャンセル処理も追加したかったので、IsFinishedと分けた
        /// </summary>
        bool IsCanceled { get; }

        /// <summary>
        /// 処理開始
        /// </summary>
        void Start();
    }
}
