namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// What a command gives the message window to show: empty, a speaker's line or a narration.
    /// </summary>
    public interface IMessageWindowData
    {
    }
}
