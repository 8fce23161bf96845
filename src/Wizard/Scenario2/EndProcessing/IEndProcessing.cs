/*
 * Coroutine step run when a scenario ending finishes, given an EndProcessingParameter.
 */
using System.Collections;

namespace Wizard.Scenario2.EndProcessing
{
    public interface IEndProcessing
    {
        // エンド終了時の終了処理
        public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter);
    }
}
