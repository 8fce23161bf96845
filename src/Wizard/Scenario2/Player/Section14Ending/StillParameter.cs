using System;
using UnityEngine;

namespace Wizard.Scenario2.Player.Section14Ending
{
    [Serializable]
    public class StillParameter
    {
        /// <summary>
        /// Used both to create the still's EndingStillHandle and to name its instance.
        /// </summary>
        public string SpriteName;

        public AnimationTransform BeginTransform;
        public AnimationTransform EndTransform;

        public float StartWaitTime;
        public float MoveTime;
        public iTween.EaseType EaseType;
    }
}
