/*
 * Serializable 2D position, Euler rotation and 2D scale, used as the begin or end pose of a still.
 */
using System;
using UnityEngine;

namespace Wizard.Scenario2.Player.Section14Ending
{
    [Serializable]
    public class AnimationTransform
    {
        public Vector2 Position;
        public Vector3 Rotation;
        public Vector2 Scale;
    }
}
