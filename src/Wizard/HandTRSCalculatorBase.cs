/*
 * Base for classes that compute a hand card's position, rotation and scale. Subclasses write
 * CalcTRS results into the ref vectors from hand state, card count and index, around the
 * constructor's hand position.
 */
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
    namespace Battle
    {
        namespace View
        {
            public abstract class HandTRSCalculatorBase
            {
                protected readonly UnityEngine.Vector3 _handPos = UnityEngine.Vector3.zero;
                protected const float HAND_ALL_WIDTH = 700.0f;
                protected const float CARD_WIDTH = 200.0f;

                public abstract void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref UnityEngine.Vector3 retPos, ref UnityEngine.Vector3 retRot, ref UnityEngine.Vector3 retScale);

                public HandTRSCalculatorBase(UnityEngine.Vector3 handPos)
                {
                    _handPos = handPos;
                }

                protected float CalHandAllWidth(int handMax)
                {
                    // Cards are 200 apart, capped at 700 in total: 3 cards give 400, 5 give 700
                    // instead of 800, 1 card gives 0 and 0 cards give -200.
                    return UnityEngine.Mathf.Min(CARD_WIDTH * (handMax - 1), HAND_ALL_WIDTH);
                }
            }
        }
    }
}
