/*
 * Keeps a snapshot of the offered choices together with the index that was picked, for whoever
 * handles the choice.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// シナリオ選択肢の結果
    /// </summary>
    public class ScenarioChoicesChosenResult
    {
        /// <summary> 各選択肢のデータ </summary>
        public IReadOnlyList<ScenarioChoiceData> ChoiceDataList { get; }

        /// <summary> 選択した選択肢の番号 </summary>
        public int ChosenIndex { get; }


        public ScenarioChoicesChosenResult(IReadOnlyList<ScenarioChoiceData> choiceDataList, int chosenIndex)
        {
            // The list is copied, so clearing or changing the source list later does not alter
            // this result. ScenarioChoicesManager clears its list right after the result is built.
            ChoiceDataList = new List<ScenarioChoiceData>(choiceDataList);
            ChosenIndex = chosenIndex;
        }
    }
}
