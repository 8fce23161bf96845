/*
 * Message-window data variant that carries no fields at all.
 */
namespace Wizard.Scenario2.Player.MessageWindowData
{
    public class EmptyData : IMessageWindowData
    {
    }
}
