namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Column value of a character command: facing as drawn, or flipped left-right (the order of
    /// ScenarioFormat.DIR).
    /// </summary>
    public enum HorizontalDirectionDefaultFlag
    {
        Default, // 通常
        Reverse, // 左右反転
    }
}
