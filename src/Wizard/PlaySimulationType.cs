/*
 * Normal is 0 and Enhance is 1; the rest take 2 to 5 in order, ending with Undefined.
 */
namespace Wizard
{
    public enum PlaySimulationType
    {
        Normal = 0,
        Enhance = 1,
        Accelerate,
        Crystalize,
        ChoiceTransform,
        Undefined,
    }
}
