using UnityEngine;

/// <summary>
/// The keys that work the result and menu dialogs from a keyboard (pressed this frame).
/// </summary>
public partial class InputMgr
{
    public bool IsKeyboardCancel()
    {
        return Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace);
    }

    public bool IsKeyboardEnter()
    {
        return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter);
    }

    public bool IsKeyboardLeftArrow()
    {
        return Input.GetKeyDown(KeyCode.LeftArrow);
    }

    public bool IsKeyboardRightArrow()
    {
        return Input.GetKeyDown(KeyCode.RightArrow);
    }
}
