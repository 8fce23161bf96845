/*
 * Returns the transform's local scale as read on the first access of ScaleDefault, and the same
 * value on every later access.
 */
using UnityEngine;

public class LabelScaleCache : MonoBehaviour {

    private Vector3 _scaleDefault = Vector3.one;
    public Vector3 ScaleDefault { get { CacheDefaultScaleIfNeeded(); return _scaleDefault; } }

    private bool _isScaleCached = false;


    private void CacheDefaultScaleIfNeeded() {
        if (_isScaleCached) return;

        _scaleDefault = transform.localScale;
        _isScaleCached = true;
    }
}
