using UnityEngine;

/// <summary>
/// The time limit of the player's turn in a network battle. The countdown starts when the
/// player becomes active and stops when the turn ends; the turn end button pulses near the end,
/// and when the time is up the turn is ended for the player. Time already used before a
/// reconnect is taken off with SetExtendTime.
/// </summary>
public class TurnEndTimeController
{
    /// <summary>Seconds a turn may last.</summary>
    public const float TURN_TIME = 90f;

    /// <summary>Seconds left when the button starts pulsing.</summary>
    public const float WARNING_TIME = 20f;

    protected readonly NetworkBattleManagerBase _battleMgr;
    protected readonly BattlePlayer _battlePlayer;
    protected readonly TurnEndButtonUI _turnEndButtonUI;
    private bool _isRunning;
    private bool _isWarning;

    /// <summary>Seconds left of the turn.</summary>
    public float RemainingTime { get; private set; }

    /// <summary>Why the countdown last started or stopped (kept for the trace log).</summary>
    public string LastReason { get; private set; }

    public TurnEndTimeController(NetworkBattleManagerBase battleMgr, BattlePlayer battlePlayer, TurnEndButtonUI turnEndButtonUI)
    {
        _battleMgr = battleMgr;
        _battlePlayer = battlePlayer;
        _turnEndButtonUI = turnEndButtonUI;
        RemainingTime = TURN_TIME;
    }

    public bool IsCountdownRunning()
    {
        return _isRunning;
    }

    public virtual void StartCountDown(string reason)
    {
        LastReason = reason;
        RemainingTime = TURN_TIME;
        _isRunning = true;
        SetWarning(false);
    }

    public virtual void EndCountDown(string reason)
    {
        LastReason = reason;
        _isRunning = false;
        SetWarning(false);
    }

    /// <summary>Takes off the time already used (a negative value gives time back).</summary>
    public void SetExtendTime(float extendTime)
    {
        RemainingTime = Mathf.Clamp(RemainingTime + extendTime, 0f, TURN_TIME);
    }

    /// <summary>One frame: the time runs down; at 0 the player's turn is ended.</summary>
    public virtual void Update(float dt)
    {
        if (!_isRunning || _battleMgr.IsBattleEnd)
            return;
        RemainingTime = Mathf.Max(0f, RemainingTime - dt);
        SetWarning(RemainingTime <= WARNING_TIME);
        if (RemainingTime > 0f)
            return;
        EndCountDown("TimeOver");
        if (_battlePlayer.IsSelfTurn)
            _battleMgr.VfxMgr.RegisterSequentialVfx(_battleMgr.OperateMgr.PlayerTurnEnd());
    }

    private void SetWarning(bool isWarning)
    {
        if (_isWarning == isWarning)
            return;
        _isWarning = isWarning;
        if (_turnEndButtonUI == null)
            return;
        if (isWarning)
            _turnEndButtonUI.EnableEndTurnPulsateEffect();
        else
            _turnEndButtonUI.DisableEndTurnPulsateEffect();
    }
}
