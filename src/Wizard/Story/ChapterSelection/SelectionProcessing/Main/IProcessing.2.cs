/*
 * Link in a chain of steps, joined through NextProcessing, that build stage selection content from
 * a Parameter.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    /// <summary>
    /// ステージ選択画面で表示するコンテンツ作成処理のインターフェース
    /// </summary>
    public interface IProcessing
    {
        IProcessing NextProcessing { get; set; }

        public void Execute(Parameter param);
    }
}
