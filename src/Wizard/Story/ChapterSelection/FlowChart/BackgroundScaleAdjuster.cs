/*
 * Scales the background so the texture covers the whole view. The scale is recomputed whenever the
 * top anchor's y position changes.
 */
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    public class BackgroundScaleAdjuster : MonoBehaviour
    {
        [SerializeField]
        private UITexture _bgTexture;

        [SerializeField]
        private UIAnchor _viewAnchorTop;

        [SerializeField]
        private Transform _scaleTransform;

        /// <summary>
        /// Starts at 0, so Adjust first runs on the first frame whose anchor y is not 0.
        /// </summary>
        private float _backupViewTopY;

        private void Update()
        {
            var viewTopY = _viewAnchorTop.transform.localPosition.y;
            if (_backupViewTopY == viewTopY)
            {
                return;
            }

            _backupViewTopY = viewTopY;
            Adjust();
        }

        private void Adjust()
        {
            var adjustedScale = GetAdjustedScale();
            _scaleTransform.localScale = new Vector3(adjustedScale, adjustedScale, 1f);
        }

        private float GetAdjustedScale()
        {
            var screenAspect = (float)Screen.width / Screen.height;
            var textureAspect = (float)_bgTexture.width / _bgTexture.height;
            var windowHeight = _viewAnchorTop.transform.localPosition.y * 2;
            // Cover fit. A view top y of 360 gives a height of 720. For a 1280x720 texture on a
            // 2400x1080 screen (aspect 2.22 > 1.78), the width branch gives 720 × 2.22 / 1280 ≈
            // 1.25.
            return (screenAspect < textureAspect)
                ? windowHeight / _bgTexture.height
                : windowHeight * screenAspect / _bgTexture.width;
        }
    }
}
