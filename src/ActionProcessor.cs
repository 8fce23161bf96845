using System;

/// <summary>
/// The operations of one side (play, evolve, attack, turn end) as the battle's OperateMgr
/// accepts them, passed on to whoever follows that side.
/// </summary>
public class ActionProcessor
{
    public bool IsPlayer { get; private set; }

    /// <summary>An operation of this side: its name and the card it was done with.</summary>
    public event Action<string, BattleCardBase> OnAction;

    public ActionProcessor(OperateMgr operateMgr, bool isPlayer)
    {
        IsPlayer = isPlayer;
        operateMgr.OnOperate += (operation, card) =>
        {
            if (card != null && card.IsPlayer == isPlayer && OnAction != null)
                OnAction(operation, card);
        };
    }
}
