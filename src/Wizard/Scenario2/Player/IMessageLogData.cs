/*
 * Log entry data that points back to the scenario command it came from.
 */
namespace Wizard.Scenario2.Player
{
    public interface IMessageLogData
    {
        int CommandIndex { get; }
    }
}
