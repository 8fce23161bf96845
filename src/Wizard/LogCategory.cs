/*
 * Undefined is 0; AI through Story take 1 to 6 in order.
 */
namespace Wizard
{
    public enum LogCategory
    {
        Undefined = 0,
        AI,
        Battle,
        UI,
        Network,
        Tool,
        Story,
    }
}
