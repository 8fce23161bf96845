namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    /// <summary>
    /// One step in the chapter selection chain. Steps are linked through NextProcessing and all
    /// share the same Parameter.
    /// </summary>
    public interface IProcessing
    {
        /// <summary> 次に実行する処理 </summary>
        public IProcessing NextProcessing { get; set; }
        
        /// <summary>
        /// 実行する
        /// </summary>
        /// <param name="param">参照パラメーター</param>
        public void Execute(Parameter param);
    }
}
