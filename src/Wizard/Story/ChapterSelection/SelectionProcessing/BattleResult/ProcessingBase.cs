/*
 * Base for chained steps. A step continues the chain by calling ExecuteNextProcessing, and a null
 * NextProcessing ends it.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult
{
    public abstract class ProcessingBase : IProcessing
    {
        public abstract void Execute(Parameter param);
        public IProcessing NextProcessing { get; set; }

        protected void ExecuteNextProcessing(Parameter param)
        {
            if (NextProcessing != null)
            {
                NextProcessing.Execute(param);
            }
        }
    }
}
