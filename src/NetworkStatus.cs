using System;

/// <summary>
/// The connection state of one side of a realtime battle, as the keep-alive (Gungnir) reports
/// it: alive, off line, timed out or disconnected. Each report sets the state and the time of
/// the last change.
/// </summary>
public class NetworkStatus
{
    public enum STATE
    {
        Alive,
        OffLine,
        TimeOut,
        Disconnect,
    }

    public STATE State { get; private set; }

    public DateTime LastChangeTime { get; private set; }

    public bool IsAlive { get { return State == STATE.Alive; } }

    public event Action<STATE> OnChangeState;

    public NetworkStatus()
    {
        State = STATE.Alive;
        LastChangeTime = DateTime.Now;
    }

    public void ToKeepAlive()
    {
        ChangeState(STATE.Alive);
    }

    public void ToOffLine()
    {
        ChangeState(STATE.OffLine);
    }

    public void ToTimeOut()
    {
        ChangeState(STATE.TimeOut);
    }

    public void ToDisconnect()
    {
        ChangeState(STATE.Disconnect);
    }

    private void ChangeState(STATE state)
    {
        LastChangeTime = DateTime.Now;
        if (State == state)
            return;
        State = state;
        if (OnChangeState != null)
            OnChangeState(state);
    }
}
