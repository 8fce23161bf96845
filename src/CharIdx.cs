using UnityEngine;

/// <summary>
/// Marks a card object with the card it shows, so a tap on it can open that card's details.
/// </summary>
public class CharIdx : MonoBehaviour
{
    [SerializeField] private int _cardId;

    public void SetCardId(int cardId)
    {
        _cardId = cardId;
    }

    public int GetCardId()
    {
        return _cardId;
    }
}
