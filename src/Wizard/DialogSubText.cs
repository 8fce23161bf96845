/*
 * Holds a serialized label, exposes it for reading and lets callers replace its text.
 */
using UnityEngine;
using static Wizard.Data;

namespace Wizard
{
    public class DialogSubText : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelSubText;
        public UILabel LabelSubText { get { return _labelSubText; } }

        public void SetSubText(string text)
        {
            _labelSubText.text = text;
        }
    }
}
