/*
 * Still character variant that reports IsStill true, moves its content down 80 units and calls
 * SetPosition(0, 0).
 */
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class StillCharacter : CharacterBase
    {
        private static readonly Vector3 STILL_POSITION = new Vector3(0, -80f, 0);

        public override bool IsStill { get { return true; } }

        protected override void DerivedInit()
        {
            _content.transform.localPosition = STILL_POSITION;
            SetPosition(0f, 0f);
        }
    }
}
