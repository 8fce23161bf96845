namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Each state has a PlayerTriggerType value of the same name.
    /// </summary>
    public enum PlayerStateType
    {
        Play,    // 再生中
        Pause,   // 一時停止中
        StopWait, // 終了待ち
        Stop,    // 停止中
    }
}
