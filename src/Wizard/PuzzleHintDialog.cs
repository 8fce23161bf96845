/*
 * Fills the win condition label and the hint label of a puzzle hint dialog from the two strings
 * passed to Setup.
 */
using UnityEngine;

namespace Wizard
{
    public class PuzzleHintDialog : MonoBehaviour
    {
        [SerializeField]
        private UILabel _winConditionLabel;
        [SerializeField]
        private UILabel _hintLabel;

        public void Setup(string winConditionText, string hintText)
            {
                _winConditionLabel.text = winConditionText;
                _hintLabel.text = hintText;
            }
    }
}
