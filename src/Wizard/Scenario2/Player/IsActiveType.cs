namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Column value of a character command: the character's state.
    /// </summary>
    public enum IsActiveType
    {
        Disable, // 非アクティブ
        Enable, // アクティブ
    }
}
