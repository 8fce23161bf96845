using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Counts the times a card took damage, and whose turn each was in (wrath counts the times the
/// class was damaged during its own turns).
/// </summary>
public class DamagedCounter
{
    private readonly List<bool> _isSelfTurnList = new List<bool>();

    public void Add(bool isSelfTurn)
    {
        _isSelfTurnList.Add(isSelfTurn);
    }

    /// <summary>
    /// The number of times damaged; with isSelfTurnOnly, only those in the card owner's turns.
    /// </summary>
    public int GetDamageCount(bool isSelfTurnOnly)
    {
        return isSelfTurnOnly ? _isSelfTurnList.Count(b => b) : _isSelfTurnList.Count;
    }
}
