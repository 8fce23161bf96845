namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Matches PlayerStateType one-to-one by name.
    /// </summary>
    public enum PlayerTriggerType
    {
        Play,       // 再生
        Pause,      // 一時停止
        StopWait,   // 停止待ち
        Stop,       // 停止
    }
}
