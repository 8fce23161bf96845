/*
 * Scenario end step run as a coroutine with an EndProcessingParameter.
 */
using System.Collections;

namespace Wizard.ScenarioEndProcessing
{
    public interface IEndProcessing
    {
        IEnumerator ExecuteCoroutine(EndProcessingParameter param);
    }
}
