/*
 * Replaces a UILabel's color with a color looked up from an ID string, storing the label's
 * previous color so UndoParameters can restore it. The snapshot from SaveOriginalParameters must
 * exist before UndoParameters runs.
 */
using UnityEngine;

namespace Wizard
{
    [RequireComponent(typeof(UILabel))]
    public class UILabelColorOverwriter : ParameterOverwriterBase
    {
        [SerializeField]
        private UILabel _targetLabel;
        [SerializeField]
        private string _colorId;

        /// <summary>
        /// The enum's name becomes the stored ID, and the setter then asks for the overwrite to be
        /// applied again.
        /// </summary>
        public eColorCodeId ColorId { set { _colorId = value.ToString(); RequestOverwrite(); } }

        private class ColorParameters
        {
            public Color Color { get; }

            public ColorParameters(UILabel label)
            {
                Color = label.color;
            }

            public void Apply(UILabel label)
            {
                label.color = Color;
            }
        }

        private ColorParameters _originalParameters;
        protected override GameObject TargetObject => _targetLabel.gameObject;

        private void Reset()
        {
            // Called by the editor when the component is added, so the target defaults to the
            // UILabel on the same object.
            _targetLabel = GetComponent<UILabel>();
        }

        protected override void SaveOriginalParameters()
        {
            _originalParameters = new ColorParameters(_targetLabel);
        }

        protected override void UndoParameters()
        {
            _originalParameters.Apply(_targetLabel);
        }

        protected override void OverwriteParameters()
        {
            OverwriteColor();
        }

        private void OverwriteColor()
        {
            Color color;
            // An ID that fails to parse leaves the label's color as it is.
            if (ColorTryParse(_colorId, out color))
            {
                _targetLabel.color = color;
            }
        }
    }
}
