using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Root of the reflections of received play actions: keeps the data of the last completed choice
/// (the options picked) and builds the effect that puts away the options not picked.
/// </summary>
public abstract class ReceivePlayActionsReflectionBase
{
    /// <summary>A completed choice: the picked option ids and whether evolve targets come next.</summary>
    public class CompleteChoiceData
    {
    }

    /// <summary>The last completed choice (a fresh instance: none yet).</summary>
    public CompleteChoiceData CompleteChoiceDataIns { get; protected set; } = new CompleteChoiceData();

    /// <summary>
    /// The options of <paramref name="actingCard"/>'s choice that were not picked stop their frame
    /// effects and are hidden (left in place when <paramref name="isHide"/> is false).
    /// </summary>
    public static VfxBase CreateHideChoiceCardsVfx(BattleCardBase actingCard, List<BattleCardBase> notChosenCards, bool isHide)
    {
        var cards = notChosenCards != null ? new List<BattleCardBase>(notChosenCards) : new List<BattleCardBase>();
        return InstantVfx.Create(() =>
        {
            ChoiceUtility.StopChoiceEffects(cards);
            if (!isHide)
                return;
            foreach (var card in cards)
            {
                if (card != null && card != actingCard && card.BattleCardView != null && card.BattleCardView.GameObject != null)
                    card.BattleCardView.GameObject.SetActive(false);
            }
        });
    }
}
