/*
 * Rescales a title logo so a sprite-animation texture spans the view width, and recomputes
 * whenever the top anchor's y changes.
 */
using UnityEngine;

namespace Wizard.Scenario2.Player
{
	public class Section20EndingTitleLogo2ScaleAdjuster : MonoBehaviour
	{
		[SerializeField]
		private UITexture _spriteAnimationUiTexture;

		[SerializeField]
		private UIAnchor _viewAnchorTop;

		[SerializeField]
		private Transform _scaleTransform;

		private const float BASE_SCALE = 1.02f;

		private float _backupViewTopY;

		private void Update()
		{
			float viewTopY = _viewAnchorTop.transform.localPosition.y;
			if (!Mathf.Approximately(this._backupViewTopY, viewTopY))
			{
				this._backupViewTopY = viewTopY;
				Adjust();
			}
		}

		private void Adjust()
		{
			float adjustedScale = GetAdjustedScale();
			float scale = adjustedScale * BASE_SCALE;
			_scaleTransform.localScale = new Vector3(scale, scale, 1f);
		}

		private float GetAdjustedScale()
		{
			float screenAspect = (float)Screen.width / Screen.height;
			// Anchor y times 2 is the view height, and times the aspect gives its width. Example:
			// y 540, aspect 16/9 and texture width 1920 give 1.0, which becomes 1.02 after
			// BASE_SCALE.
			return _viewAnchorTop.transform.localPosition.y * 2f * screenAspect / this._spriteAnimationUiTexture.width;
		}
	}
}
