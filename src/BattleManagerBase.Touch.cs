/// <summary>
/// The player's touches on the battle and the preview of what they would do.
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>Handles the player's touches (null in battles without a screen).</summary>
    public TouchControl TouchControl { get; protected set; }

    public Prediction Prediction { get; private set; } = new Prediction();

    /// <summary>The battle field (background) the battle is played on.</summary>
    public BackGroundBase BackGround { get; set; }
}

public abstract partial class BattleManagerBase
{
    /// <summary>The battle camera, as the touch controls are made with it.</summary>
    protected BattleCamera _battleCamera { get { return Camera; } }

    /// <summary>The battle field, as the touch controls are made with it.</summary>
    protected BackGroundBase _backGround { get { return BackGround; } }

    /// <summary>The current phase, as the kinds of battle look at it.</summary>
    protected Wizard.Battle.Phase.IPhase _phase { get { return _currentPhase; } }
}
