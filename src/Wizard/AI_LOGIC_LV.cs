/*
 * AI strength levels from 0 to 2, with WEAK as the default.
 */
namespace Wizard
{
    public enum AI_LOGIC_LV
    {
        WEAK    = 0,
        MIDDLE  = 1,
        STRONG  = 2,
    }
}
