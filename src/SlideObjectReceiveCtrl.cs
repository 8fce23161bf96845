using UnityEngine;

/// <summary>
/// Shows a watched player's drag of a card (a slide, as received): the card follows the received
/// position and a cancel puts it back. One card slides at a time; a new slide first puts the
/// previous card back. Positions are local to the card, as seen from the sliding player's side:
/// the far side's are turned round.
/// </summary>
public class SlideObjectReceiveCtrl
{
    private const float SLIDE_MOVE_TIME = 0.1f;

    private BattleCardBase _slidingCard;

    /// <summary>The card is dragged to the position (isFarSide: the player on the far side slides it).</summary>
    public void Slide(BattleCardBase card, Vector3 position, bool isFarSide)
    {
        if (card == null || card.BattleCardView == null)
            return;
        if (_slidingCard != null && _slidingCard != card)
            CancelSlide();
        _slidingCard = card;
        var cardObj = card.BattleCardView.CardWrapObject;
        if (cardObj == null)
            return;
        var localPosition = isFarSide ? new Vector3(-position.x, -position.y, position.z) : position;
        iTween.MoveTo(cardObj, iTween.Hash(
            "position", localPosition,
            "time", SLIDE_MOVE_TIME,
            "islocal", true,
            "easetype", iTween.EaseType.linear));
    }

    /// <summary>The sliding card goes back to its place at once (nothing happens when none slides).</summary>
    public void CancelSlide()
    {
        if (_slidingCard == null)
            return;
        var cardObj = _slidingCard.BattleCardView != null ? _slidingCard.BattleCardView.CardWrapObject : null;
        _slidingCard = null;
        if (cardObj == null)
            return;
        iTween.Stop(cardObj);
        cardObj.transform.localPosition = Vector3.zero;
    }
}
