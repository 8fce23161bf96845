/*
 * Draws a horizontal bar filled to a fraction: setting Value clamps it to 0..1, resizes the sprite
 * to that share of the full width, hides it at zero and moves the end marker to the fill's edge.
 * The full width is the serialized one or, when that is zero or less, the sprite's own width when
 * first read.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A horizontal gauge: Value (0 to 1) sets how much of the bar's full width is filled.
    /// </summary>
    public class UIGauge : MonoBehaviour
    {
        [SerializeField] private UISprite _gaugeSprite;
        [SerializeField] private Transform _startEdge;
        [SerializeField] private Transform _endEdge;
        [SerializeField] private int _fullWidth;

        private float _value;

        public float Value
        {
            get { return _value; }
            set
            {
                _value = Mathf.Clamp01(value);
                Apply();
            }
        }

        /// <summary>The left end of the bar, where gain effects start.</summary>
        public Transform GetTransformGaugeStartEdge()
        {
            return _startEdge != null ? _startEdge : transform;
        }

        private void Awake()
        {
            // Read before any Value narrows the sprite, so later fills scale from the unshrunk
            // width.
            if (_gaugeSprite != null && _fullWidth <= 0)
            {
                _fullWidth = _gaugeSprite.width;
            }
        }

        private void Apply()
        {
            if (_gaugeSprite == null)
            {
                return;
            }
            if (_fullWidth <= 0)
            {
                _fullWidth = _gaugeSprite.width;
            }
            _gaugeSprite.width = Mathf.RoundToInt(_fullWidth * _value);
            _gaugeSprite.enabled = _value > 0f;
            if (_endEdge != null)
            {
                Vector3 start = GetTransformGaugeStartEdge().localPosition;
                // E.g. full width 200 and Value 0.25: the sprite becomes 50 wide and the end edge
                // sits 50 past the start edge's x.
                _endEdge.localPosition = new Vector3(start.x + _fullWidth * _value, _endEdge.localPosition.y, _endEdge.localPosition.z);
            }
        }
    }
}
