// Stand-in for NGUI's UICamera: the static event state (current camera, touch, hit, selected and hovered objects) that NGUI's event system exposes; the player drives clicks by sending the same messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float pressTime = 0f;

        public float deltaTime { get { return RealTime.time - pressTime; } }
        public bool isOverUI { get { return current != null && NGUITools.FindInParents<UIRoot>(current) != null; } }
    }

    public static List<UICamera> list = new List<UICamera>();

    public static OnScreenResize onScreenResize;

    public static Vector2 lastEventPosition = Vector2.zero;
    public static RaycastHit lastHit;
    public static UICamera current = null;
    public static Camera currentCamera = null;
    public static int currentTouchID = -100;
    public static MouseOrTouch currentTouch = null;
    public static bool inputHasFocus = false;
    public static bool isDragging = false;

    static GameObject mSelected;
    static GameObject mHover;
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

    public static GameObject hoveredObject
    {
        get { return mHover; }
        set
        {
            if (mHover == value) return;
            GameObject old = mHover;
            mHover = value;
            if (old != null) old.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
            if (value != null) value.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    // True while the object is being pressed by the current touch.
    public static bool IsPressed(GameObject go)
    {
        if (go == null) return false;
        if (mMouse.pressed == go) return true;
        return currentTouch != null && currentTouch.pressed == go;
    }

    public static bool isOverUI { get { return mHover != null; } }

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
