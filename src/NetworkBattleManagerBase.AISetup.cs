using Wizard;
using Wizard.Battle.Player;

/// <summary>
/// The class cards of both sides, the register events of a side and the way cards are created
/// (as real cards or with virtual values, as the AI thinks them).
/// </summary>
public partial class NetworkBattleManagerBase
{
    /// <summary>Whether cards made during the battle take virtual values (the AI's thinking copies).</summary>
    protected bool IsCreateCardWithVirtualValue { get; private set; }

    /// <summary>The player's class card is set up: the battle knows it by side and index like any card.</summary>
    protected void SetupPlayerClassEvent(ClassBattleCardBase classCard)
    {
        SetupCardEvent(classCard);
    }

    /// <summary>The opponent's class card is set up: the battle knows it by side and index like any card.</summary>
    protected void SetupOpponentClassEvent(ClassBattleCardBase classCard)
    {
        SetupCardEvent(classCard);
    }

    /// <summary>
    /// Each card the side plays is kept in the register for the record sent with the next
    /// operation. A battle whose opponent is not on the network (AI) registers nothing.
    /// </summary>
    protected virtual void SetupBattlePlayerRegisterEvents(BattlePlayerBase battlePlayer)
    {
        battlePlayer.OnPlayCard += (card, playedCard, isReplay) =>
        {
            if (RegisterActionManager != null && !isReplay)
                RegisterActionManager.Add(new RegisterPlayerParameter(RegisterActionBase.ActionBaseParameter.playCard, card.Index, card.IsPlayer));
        };
    }

    /// <summary>Cards made from now on take virtual values (true) or are real cards (false).</summary>
    protected void SetupCreateBattleCardFunc(bool useVirtualValue)
    {
        IsCreateCardWithVirtualValue = useVirtualValue;
    }

    public override BattleCardBase CreateBattleCardWithGameObject(CardCreateInfo info, IndexInfo indexInfo, int repeatCount = -1, bool isVirtual = false, bool isActualCard = false)
    {
        return base.CreateBattleCardWithGameObject(info, indexInfo, repeatCount, isVirtual || (IsCreateCardWithVirtualValue && !isActualCard), isActualCard);
    }
}

public partial class NetworkBattleManagerBase
{
    /// <summary>
    /// The operations of the opponent applied from the network go into the play-action trace
    /// shown in error reports (the player's own are traced as they are sent).
    /// </summary>
    protected virtual void SetupNetworkActionProcessorEvent(ActionProcessor processor, bool isPlayer)
    {
        if (isPlayer)
            return;
        processor.OnAction += (operation, card) =>
        {
            NetworkBattleSender.PlayActionLogMsg += "Apply " + operation + " " + card.Index + " \n";
        };
    }
}
