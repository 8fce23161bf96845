namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Column value of a character effect command: shown or hidden.
    /// </summary>
    public enum IsVisibleType
    {
        Invisible, // 非表示
        Visible, // 表示
    }
}
