// Stand-in for NGUI's UICamera: the static event state (current camera, touch, hit, selected and hovered objects) that NGUI's event system exposes; the player drives clicks by sending the same messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();

    public class MouseOrTouch
    {
        public GameObject pressed;
    }

    public static List<UICamera> list = new List<UICamera>();

    public static OnScreenResize onScreenResize;

    public static Vector2 lastEventPosition = Vector2.zero;
    public static RaycastHit lastHit;
    public static Camera currentCamera = null;
    public static int currentTouchID = -100;
    public static MouseOrTouch currentTouch = null;
    public static bool inputHasFocus = false;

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
