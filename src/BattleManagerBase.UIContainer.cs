using UnityEngine;

public abstract partial class BattleManagerBase
{
    /// <summary>The battle UI's root component (the battle scene sets it when it builds the UI).</summary>
    public BattleUIContainer BattleUIContainer { get; set; }

    /// <summary>The alert panel of the battle (select a target, not enough PP...), set by the battle scene.</summary>
    public GameObject AlertDialogue { get; set; }
}
