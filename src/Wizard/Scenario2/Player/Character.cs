/*
 * Non-still character variant that reports IsStill as false and starts at scenario position zero.
 */
namespace Wizard.Scenario2.Player
{
    public class Character : CharacterBase
    {
        public override bool IsStill { get { return false; } }

        protected override void DerivedInit()
        {
            SetScenarioPosition(0f, 0f);
        }
    }
}
