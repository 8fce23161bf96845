using UnityEngine;

/// <summary>
/// How far the pointer was dragged while held: the hand play threshold and whether a drag went
/// over it once.
/// </summary>
public partial class InputMgr
{
    /// <summary>Pixels a hand card must be dragged up to count as played.</summary>
    public const float DRAG_DISTANCE_HAND_PLAY = 100f;

    /// <summary>The pointer went over the hand play threshold once since the last press.</summary>
    public bool WentOverDrag { get; private set; }

    /// <summary>The pointer is held and has moved from where it went down.</summary>
    public bool IsDownMoved()
    {
        return IsPress() && (Input.mousePosition - _pressPosition).magnitude >= CLICK_MOVE_LIMIT;
    }

    /// <summary>The held pointer is dragged up far enough from where it went down.</summary>
    public bool IsOverDragDistanceHandPlay()
    {
        return IsOverDragDistanceHandPlay(_pressPosition);
    }

    /// <summary>
    /// The pointer is up far enough from the start: while held, and with the mouse also while no
    /// button is held (a hand card taken up by a click follows the cursor).
    /// </summary>
    public bool IsOverDragDistanceHandPlay(Vector2 startPosition)
    {
        if (IsNone() && !MouseControl)
            return false;
        bool isOver = Input.mousePosition.y - startPosition.y >= DRAG_DISTANCE_HAND_PLAY;
        WentOverDrag |= isOver;
        return isOver;
    }
}
