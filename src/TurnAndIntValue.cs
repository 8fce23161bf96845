/// <summary>
/// A count kept per turn: the turn number and whose turn it was identify the entry.
/// </summary>
public class TurnAndIntValue
{
    public int Value { get; private set; }

    public int Turn { get; private set; }

    public bool IsSelfTurn { get; private set; }

    public TurnAndIntValue(int value, int turn, bool isSelfTurn)
    {
        Value = value;
        Turn = turn;
        IsSelfTurn = isSelfTurn;
    }

    public void Increment()
    {
        Value++;
    }
}
