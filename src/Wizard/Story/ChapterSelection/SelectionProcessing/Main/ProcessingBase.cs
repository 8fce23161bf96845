/*
 * Chain link base: ExecuteNextProcessing passes the shared Parameter onward, and a null
 * NextProcessing ends the chain.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public abstract class ProcessingBase : IProcessing
    {
        public IProcessing NextProcessing { get; set; }

        public abstract void Execute(Parameter param);

        protected void ExecuteNextProcessing(Parameter param)
        {
            NextProcessing?.Execute(param);
        }
    }
}
