using UnityEngine;

/// <summary>
/// Reads the pointer each frame and sorts it into the states the battle's touch handling asks
/// for: pressed, just down, just released, a click (released soon after pressing, without moving
/// far), a double click, a long press and a flick. Also holds the input options of the settings
/// screen and whether the back key may act.
/// </summary>
public partial class InputMgr
{
    private enum State
    {
        NONE,
        DOWN,
        PRESS,
        UP,
    }

    public const float LONG_PRESS_TIME = 0.5f;
    public const float CLICK_TIME = 0.3f;
    public const float DOUBLE_CLICK_TIME = 0.3f;
    public const float CLICK_MOVE_LIMIT = 20f;
    public const float FLICK_SPEED = 1000f;

    /// <summary>
    /// Battle controls with the mouse (click to select) instead of touch (drag): the options' saved
    /// choice (off for a new user), read at its first use; the options set it as they change it.
    /// </summary>
    public static bool MouseControl
    {
        get
        {
            if (!_mouseControl.HasValue)
                _mouseControl = Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.MOUSE_CONTROL);
            return _mouseControl.Value;
        }
        set { _mouseControl = value; }
    }

    private static bool? _mouseControl;

    public static bool KeyboardControl { get; set; }

    public static bool KeyboardControlEvolution { get; set; }

    public static bool KeyboardControlSpace { get; set; }

    /// <summary>
    /// Card details open to the left and right of the card.
    /// </summary>
    public static bool ShowDetailLeftAndRight { get; set; }

    public bool isBackKeyEnable = true;

    private State _state = State.NONE;
    private bool _isInputEnable = true;
    private int _layerMask = -1;
    private float _pressTime;
    private float _lastClickTime = -100f;
    private Vector3 _pressPosition;
    private Vector3 _lastPosition;
    private Vector2 _flickVec;
    private bool _isClick;
    private bool _isDoubleClick;
    private bool _isFlick;
    private bool _isLongPressFired;
    private bool _isLongPress;

    public void SetLayerMask(int layerMask)
    {
        _layerMask = layerMask;
    }

    public void SetInputEnable(bool isEnable)
    {
        _isInputEnable = isEnable;
        if (!isEnable)
            _state = State.NONE;
    }

    public void Update()
    {
        _isClick = false;
        _isDoubleClick = false;
        _isFlick = false;
        _isLongPress = false;
        if (!_isInputEnable)
            return;

        bool held = Input.GetMouseButton(0);
        float now = Time.realtimeSinceStartup;
        Vector3 position = Input.mousePosition;

        if (held)
        {
            if (_state == State.NONE || _state == State.UP)
            {
                _state = State.DOWN;
                WentOverDrag = false;
                _pressTime = now;
                _pressPosition = position;
                _isLongPressFired = false;
            }
            else
            {
                _state = State.PRESS;
                if (!_isLongPressFired && now - _pressTime >= LONG_PRESS_TIME && (position - _pressPosition).magnitude < CLICK_MOVE_LIMIT)
                {
                    _isLongPressFired = true;
                    _isLongPress = true;
                }
            }
        }
        else if (_state == State.DOWN || _state == State.PRESS)
        {
            _state = State.UP;
            float held_time = now - _pressTime;
            Vector3 move = position - _pressPosition;
            if (held_time <= CLICK_TIME && move.magnitude < CLICK_MOVE_LIMIT)
            {
                _isClick = true;
                _isDoubleClick = now - _lastClickTime <= DOUBLE_CLICK_TIME;
                _lastClickTime = _isDoubleClick ? -100f : now;
            }
            if (held_time > 0f && move.magnitude / held_time >= FLICK_SPEED)
            {
                _isFlick = true;
                _flickVec = new Vector2(move.x, move.y);
            }
        }
        else
        {
            _state = State.NONE;
        }
        _lastPosition = position;
    }

    public bool IsNone() { return _state == State.NONE; }

    public bool IsDown() { return _state == State.DOWN; }

    public bool IsPress() { return _state == State.DOWN || _state == State.PRESS; }

    public bool IsUp() { return _state == State.UP; }

    public bool IsClick() { return _isClick; }

    public bool IsDoubleClick() { return _isDoubleClick; }

    public bool IsLongPress() { return _isLongPress; }

    public bool IsFlick() { return _isFlick; }

    public Vector2 GetFlickVec() { return _flickVec; }

    public bool IsAnyMouse()
    {
        return Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
    }
}
