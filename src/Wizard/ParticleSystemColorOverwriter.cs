/*
 * Replaces a particle system's main start color with a color looked up from an ID string, keeping
 * the original so it can be put back. SaveOriginalParameters has to run before UndoParameters,
 * which writes the stored snapshot back.
 */
using UnityEngine;

namespace Wizard
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleSystemColorOverwriter : ParameterOverwriterBase
    {
        [SerializeField]
        private ParticleSystem _targetParticleSystem;
        [SerializeField]
        private string _startColorId;

        /// <summary>
        /// The enum is stored by name, which is the string form ColorTryParse receives.
        /// </summary>
        public eColorCodeId StartColorId { set { _startColorId = value.ToString(); RequestOverwrite(); } }

        private class ColorParameters
        {
            public Color StartColor { get; }

            public ColorParameters(ParticleSystem particleSystem)
            {
                // Only the constant color of the start-color setting is captured. Apply writes it
                // back as a single color.
                StartColor = particleSystem.main.startColor.color;
            }

            public void Apply(ParticleSystem particleSystem)
            {
                // main is a struct module view. Assigning through this local copy still changes
                // the particle system itself.
                var m = particleSystem.main;
                m.startColor = StartColor;
            }
        }

        private ColorParameters _originalParameters;
        protected override GameObject TargetObject => _targetParticleSystem.gameObject;

        private void Reset()
        {
            // Unity calls Reset when the component is added or reset in the editor, so the target
            // defaults to the ParticleSystem on the same object.
            _targetParticleSystem = GetComponent<ParticleSystem>();
        }

        protected override void SaveOriginalParameters()
        {
            _originalParameters = new ColorParameters(_targetParticleSystem);
        }

        protected override void UndoParameters()
        {
            _originalParameters.Apply(_targetParticleSystem);
        }

        protected override void OverwriteParameters()
        {
            OverwriteStartColor();
        }

        private void OverwriteStartColor()
        {
            Color startColor;
            // When the ID does not parse, the current start color is left unchanged.
            if (ColorTryParse(_startColorId, out startColor))
            {
                var m = _targetParticleSystem.main;
                m.startColor = startColor;
            }
        }
    }
}
