/*
 * Shows a logged choice set by filling a fixed array of labels. Labels beyond the number of
 * choices are hidden, and the picked choice is coloured differently from the rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオログの選択肢のプレート
    /// </summary>
    public class ScenarioLogPlateChoices : ScenarioLogPlateBase
    {
        /// <summary> 選択肢のテキストラベル </summary>
        [SerializeField] UILabel[] _choiceTextLabels;

        /// <summary> 選択したテキストの文字の色 </summary>
        readonly Color ChosenLabelColor = new Color(255f / 255f, 253f / 255f, 235f / 255f);
        /// <summary> 選択してないテキストの文字色 </summary>
        readonly Color NotChosenLabelColor = new Color(102f / 255f, 101f / 255f, 94f / 255f);


        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="choiceTextList">表示する選択肢のテキスト一覧</param>
        /// <param name="chosenIndex">選択した選択肢の番号</param>
        public void Init(IReadOnlyList<string> choiceTextList, int chosenIndex)
        {
            // Choices beyond the label count are dropped. For example, 3 texts with 4 labels show
            // 3 labels and hide the 4th, while 5 texts with 4 labels show only the first 4.
            int validChoiceCount = Mathf.Min(choiceTextList.Count, _choiceTextLabels.Length);
            for (int i = 0; i < validChoiceCount; i++)
            {
                UILabel label = _choiceTextLabels[i];
                label.gameObject.SetActive(true);
                label.text = choiceTextList[i];
                // An index outside the shown range, such as -1, leaves every label in the
                // not-chosen colour.
                label.color = (i == chosenIndex) ? ChosenLabelColor : NotChosenLabelColor;
            }

            // Labels left active by an earlier Init are turned off, so a reused plate shows no
            // stale choices.
            for (int i = validChoiceCount; i < _choiceTextLabels.Length; i++)
            {
                _choiceTextLabels[i].gameObject.SetActive(false);
            }
        }
    }
}
