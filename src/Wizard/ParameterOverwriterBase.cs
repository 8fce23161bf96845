using System;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Changes some parameters of a target object (a label's colours, a particle's colour) to the
    /// values of the colour master while enabled, and puts the original values back when disabled.
    /// A change of the wanted values while enabled is applied at once.
    /// </summary>
    public abstract class ParameterOverwriterBase : MonoBehaviour
    {
        private bool _isOriginalSaved;
        private bool _isOverwritten;

        protected abstract GameObject TargetObject { get; }

        protected abstract void SaveOriginalParameters();

        protected abstract void UndoParameters();

        protected abstract void OverwriteParameters();

        protected virtual void OnEnable()
        {
            Overwrite();
        }

        protected virtual void OnDisable()
        {
            Undo();
        }

        /// <summary>Applies the wanted values now, if the component is enabled.</summary>
        protected void RequestOverwrite()
        {
            if (isActiveAndEnabled)
            {
                Overwrite();
            }
        }

        private void Overwrite()
        {
            if (TargetObject == null)
            {
                return;
            }
            if (!_isOriginalSaved)
            {
                SaveOriginalParameters();
                _isOriginalSaved = true;
            }
            OverwriteParameters();
            _isOverwritten = true;
        }

        private void Undo()
        {
            if (!_isOverwritten || TargetObject == null)
            {
                return;
            }
            UndoParameters();
            _isOverwritten = false;
        }

        /// <summary>The colour of a colour master id (an eColorCodeId name); false when the id is unknown.</summary>
        protected static bool ColorTryParse(string colorId, out Color color)
        {
            eColorCodeId id;
            if (!string.IsNullOrEmpty(colorId) && Enum.TryParse(colorId, out id))
            {
                color = ColorCode.Get(id);
                return true;
            }
            color = Color.white;
            return false;
        }
    }
}
