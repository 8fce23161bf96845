/*
 * Serializable setting for one effect: which effect to load, what to parent it under, and whether
 * to undo the UI root's scale.
 */
using UnityEngine;

namespace Wizard.ScenarioAnimation
{
    /// <summary>
    /// エフェクトの情報.
    /// </summary>
    [System.Serializable]
    public class EffectInfo
    {
        public string EffectName;
        public GameObject ParentObject;
        public bool NeedsAdjustScale;
    }
}
