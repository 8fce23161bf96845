// Stand-in for NGUI's UIRect: the base of widgets and panels, with the four anchors, alpha and the cached transform.
using System;
using UnityEngine;

/// <summary>
/// Holds the four anchor points, the cached object and transform, and the midpoints of a rect's
/// sides; OnAnchor and SetRect have empty bodies here, unlike NGUI, where both are abstract.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;
        [NonSerialized] public UIRect rect;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public AnchorPoint Copy()
        {
            return new AnchorPoint { target = target, relative = relative, absolute = absolute, rect = rect };
        }

        // Sides of the target (left, top, right, bottom midpoints) in relativeTo's space, or null
        // when the target is a plain transform.
        public Vector3[] GetSides(Transform relativeTo)
        {
            if (target == null) return null;
            if (rect == null || rect.transform != target) rect = target.GetComponent<UIRect>();
            if (rect != null) return rect.GetSides(relativeTo);
            // A target with a camera and no UIRect gives null in this stub, unlike NGUI, which
            // returns the camera's sides.
            return null;
        }
    }

    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    protected GameObject mGo;
    protected Transform mTrans;
    protected bool mAnchorsCached;
    protected bool mStarted;
    // Instantiate copies the anchor objects by reference; each rect takes its own copies on Awake.
    [NonSerialized] int mAnchorOwnerId;

    public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public abstract float alpha { get; set; }
    public abstract Vector3[] localCorners { get; }
    public abstract Vector3[] worldCorners { get; }

    public bool isAnchored
    {
        get { return (leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target) && canBeAnchored; }
    }

    public virtual bool canBeAnchored { get { return true; } }

    public virtual Vector3[] GetSides(Transform relativeTo)
    {
        Vector3[] c = worldCorners;
        Vector3[] sides = new Vector3[4];
        sides[0] = Vector3.Lerp(c[0], c[1], 0.5f);
        sides[1] = Vector3.Lerp(c[1], c[2], 0.5f);
        sides[2] = Vector3.Lerp(c[2], c[3], 0.5f);
        sides[3] = Vector3.Lerp(c[3], c[0], 0.5f);
        if (relativeTo != null)
            for (int i = 0; i < 4; i++) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
        return sides;
    }

    // Position of the anchor target in relativeTo's space.
    protected Vector3 GetLocalPos(AnchorPoint ac, Transform trans)
    {
        if (ac.target == null) return Vector3.zero;
        if (trans == null) return ac.target.position;
        return trans.InverseTransformPoint(ac.target.position);
    }

    protected virtual void Awake() { OwnAnchors(); }

    void OwnAnchors()
    {
        int id = GetInstanceID();
        if (mAnchorOwnerId == id) return;
        mAnchorOwnerId = id;
        leftAnchor = leftAnchor != null ? leftAnchor.Copy() : new AnchorPoint();
        rightAnchor = rightAnchor != null ? rightAnchor.Copy() : new AnchorPoint(1f);
        bottomAnchor = bottomAnchor != null ? bottomAnchor.Copy() : new AnchorPoint();
        topAnchor = topAnchor != null ? topAnchor.Copy() : new AnchorPoint(1f);
    }

    public void UpdateAnchors()
    {
        if (isAnchored) OnAnchor();
    }

    protected virtual void OnAnchor() { }

    public void ResetAnchors()
    {
        mAnchorsCached = true;
        leftAnchor.rect = leftAnchor.target ? leftAnchor.target.GetComponent<UIRect>() : null;
        bottomAnchor.rect = bottomAnchor.target ? bottomAnchor.target.GetComponent<UIRect>() : null;
        rightAnchor.rect = rightAnchor.target ? rightAnchor.target.GetComponent<UIRect>() : null;
        topAnchor.rect = topAnchor.target ? topAnchor.target.GetComponent<UIRect>() : null;
    }

    public void ResetAndUpdateAnchors()
    {
        ResetAnchors();
        UpdateAnchors();
    }

    public virtual void SetRect(float x, float y, float width, float height) { }

    public virtual void MarkAsChanged() { }

    protected virtual void Start()
    {
        mStarted = true;
        // With OnEnable updating, anchors are reset once at Start here, not again on each enable
        // as in NGUI.
        if (updateAnchors != AnchorUpdate.OnUpdate) ResetAndUpdateAnchors();
    }

    protected virtual void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
    }
}
