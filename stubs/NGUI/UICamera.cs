// Stand-in for NGUI's UICamera: the static event state (current camera, touch, hit, selected and hovered objects) that NGUI's event system exposes; the player drives clicks by sending the same messages, and a finger's press, moves and release on an object through ProcessTouch, which sends them as NGUI's UICamera does.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();

    public class MouseOrTouch
    {
        public GameObject pressed;
        public GameObject dragged;
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public bool dragStarted;
    }

    public static List<UICamera> list = new List<UICamera>();

    public static OnScreenResize onScreenResize;

    public static Vector2 lastEventPosition = Vector2.zero;
    public static RaycastHit lastHit;
    public static Camera currentCamera = null;
    public static int currentTouchID = -100;
    public static MouseOrTouch currentTouch = null;
    public static bool inputHasFocus = false;
    public static float mouseDragThreshold = 4f;

    static GameObject mSelected;
    static readonly MouseOrTouch mMouse = new MouseOrTouch();

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    public static UICamera eventHandler
    {
        get
        {
            foreach (UICamera cam in list)
                if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
            return null;
        }
    }

    // The selected object; changing it sends OnSelect(false) to the old one and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            inputHasFocus = value != null && value.GetComponent<UIInput>() != null;
        }
    }

    // True while the object is being pressed by the current touch.
    public static bool IsPressed(GameObject go)
    {
        if (go == null) return false;
        if (mMouse.pressed == go) return true;
        return currentTouch != null && currentTouch.pressed == go;
    }

    // A touch of the mouse's left button on the object NGUI's raycast hits (the camera given sees it), a frame's state as NGUI's
    // UICamera takes it: the press sends OnPress(true); a move sends its delta as OnDrag (the first past the drag threshold sends
    // OnDragStart first, with the whole move since the press); the release sends OnDragEnd after a drag, OnPress(false), and OnClick
    // if it never dragged. currentCamera, currentTouch and lastEventPosition are the touch's while its messages go.
    public static void ProcessTouch(GameObject hit, Camera cam, Vector2 pos, bool pressed, bool unpressed)
    {
        if (!pressed && mMouse.pressed == null) return;
        currentCamera = cam;
        currentTouchID = -1;
        currentTouch = mMouse;
        lastEventPosition = pos;
        if (pressed)
        {
            mMouse.pressed = mMouse.dragged = hit;
            mMouse.pos = pos;
            mMouse.delta = mMouse.totalDelta = Vector2.zero;
            mMouse.dragStarted = false;
            Notify(hit, "OnPress", true);
        }
        mMouse.delta = pos - mMouse.pos;
        mMouse.pos = pos;
        if (mMouse.delta != Vector2.zero)
        {
            mMouse.totalDelta += mMouse.delta;
            if (!mMouse.dragStarted && mMouse.totalDelta.magnitude > mouseDragThreshold)
            {
                mMouse.dragStarted = true;
                mMouse.delta = mMouse.totalDelta;
                Notify(mMouse.dragged, "OnDragStart", null);
            }
            if (mMouse.dragStarted) Notify(mMouse.dragged, "OnDrag", mMouse.delta);
        }
        if (unpressed)
        {
            GameObject go = mMouse.pressed;
            if (mMouse.dragStarted) Notify(mMouse.dragged, "OnDragEnd", null);
            Notify(go, "OnPress", false);
            if (!mMouse.dragStarted) Notify(go, "OnClick", null);
            mMouse.pressed = mMouse.dragged = null;
        }
        currentTouch = null;
        currentTouchID = -100;
    }

    static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    static int sLastWidth, sLastHeight;

    void Awake()
    {
        if (!list.Contains(this)) list.Add(this);
        if (currentCamera == null) currentCamera = cachedCamera;
    }

    void OnDestroy() { list.Remove(this); }

    // Raises onScreenResize when the screen size changes.
    void Update()
    {
        if (eventHandler != this) return;
        if (Screen.width != sLastWidth || Screen.height != sLastHeight)
        {
            bool first = sLastWidth == 0 && sLastHeight == 0;
            sLastWidth = Screen.width;
            sLastHeight = Screen.height;
            if (!first && onScreenResize != null) onScreenResize();
        }
    }
}
