/*
 * Fills a fixed set of choice labels from a list of choice texts, giving the chosen entry a
 * brighter colour and hiding labels that have no text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class ChoiceLogParts : MonoBehaviour
    {
        private static readonly Color CHOSEN_TEXT_COLOR = new Color(1f, 253 / 255f, 235 / 255f);
        private static readonly Color NOT_CHOSEN_TEXT_COLOR = new Color(102 / 255f, 101 / 255f, 94 / 255f);

        [SerializeField]
        private UILabel[] _choiceTextLabels;

        public void SetData(IReadOnlyList<string> choiceTexts, int chosenIndex)
        {
            // Only as many labels as both lists allow are filled. With 4 labels and 2 texts,
            // labels 0 and 1 are shown and 2 and 3 are hidden. Texts beyond the label count are
            // dropped, and a chosenIndex outside the filled range leaves every label in the
            // not-chosen colour.
            var count = Mathf.Min(choiceTexts.Count, _choiceTextLabels.Length);
            for (var i = 0; i < count; i++)
            {
                var label = _choiceTextLabels[i];
                label.gameObject.SetActive(true);
                label.text = choiceTexts[i];
                label.color = i == chosenIndex ? CHOSEN_TEXT_COLOR : NOT_CHOSEN_TEXT_COLOR;
            }

            //データが無い分は非表示にする
            for (var i = count; i < _choiceTextLabels.Length; i++)
            {
                _choiceTextLabels[i].gameObject.SetActive(false);
            }
        }
    }
}
