/*
 * Serializable settings shared by every still: the reference screen aspect and still size used for
 * layout, plus a fixed Z position and Z scale.
 */
using System;
using UnityEngine;

namespace Wizard.Scenario2.Player.Section14Ending
{
    [Serializable]
    public class CommonParameter
    {
        public Vector2 ImplementedScreenAspect;
        public Vector2 ImplementedStillSize;

        public float PositionZ;
        public float ScaleZ;
    }
}
