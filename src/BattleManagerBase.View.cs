using UnityEngine;

/// <summary>
/// The battle screen's objects that the manager hands on to the views and effects. The battle
/// scene (SBattleLoad) sets them when it finds the battle it shows.
/// </summary>
public partial class BattleManagerBase
{
    /// <summary>The battle scene that shows this battle and drives it each frame.</summary>
    public SBattleLoad SBattleLoad { get; set; }

    /// <summary>The battle camera.</summary>
    public BattleCamera Camera { get; set; }

    /// <summary>The 3D objects of the battle (field, leaders, cards).</summary>
    public GameObject Battle3DContainer { get; set; }

    /// <summary>The layer of cut-in effects (played cards waiting in the play queue in watch mode).</summary>
    public GameObject CutInContainer { get; set; }

    /// <summary>The battle's UI.</summary>
    public GameObject BtlContainer { get; set; }
}
