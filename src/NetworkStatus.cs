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

    //! Every keep-alive report (the room checks its timers on each).
    public event Action OnAlive;

    //! The side went off line, timed out or disconnected (raised when the state becomes so).
    public event Action OnOffLine;
    public event Action OnTimeOut;
    public event Action OnDisconnect;

    public NetworkStatus()
    {
        State = STATE.Alive;
        LastChangeTime = DateTime.Now;
    }

    public void ToKeepAlive()
    {
        ChangeState(STATE.Alive);
        if (OnAlive != null)
            OnAlive();
    }

    public void ToOffLine()
    {
        if (ChangeState(STATE.OffLine) && OnOffLine != null)
            OnOffLine();
    }

    public void ToTimeOut()
    {
        if (ChangeState(STATE.TimeOut) && OnTimeOut != null)
            OnTimeOut();
    }

    public void ToDisconnect()
    {
        if (ChangeState(STATE.Disconnect) && OnDisconnect != null)
            OnDisconnect();
    }

    //! True when the state changed.
    private bool ChangeState(STATE state)
    {
        LastChangeTime = DateTime.Now;
        if (State == state)
            return false;
        State = state;
        if (OnChangeState != null)
            OnChangeState(state);
        return true;
    }
}
