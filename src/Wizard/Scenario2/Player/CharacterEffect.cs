/*
 * Concrete character effect that starts at scenario position zero and scales uniformly in x and y,
 * keeping z at 1.
 */
using UnityEngine ;

namespace Wizard.Scenario2.Player
{
    public class CharacterEffect : CharacterEffectBase
    {
        protected override void DerivedInit()
        {
            SetScenarioPosition(0, 0);
        }

        public override void SetScale(float scale)
        {
            transform.localScale = new Vector3(scale, scale, 1);
        }
    }
}
