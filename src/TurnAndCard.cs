/// <summary>
/// A card and the turn something happened to it (the turn number and whose turn it was).
/// </summary>
public class TurnAndCard
{
    public BattleCardBase Card { get; private set; }

    public int Turn { get; private set; }

    public bool IsSelfTurn { get; private set; }

    public TurnAndCard(BattleCardBase card, int turn, bool isSelfTurn)
    {
        Card = card;
        Turn = turn;
        IsSelfTurn = isSelfTurn;
    }
}
