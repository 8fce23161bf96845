/*
 * Animates one still sprite from a begin pose to an end pose. Init sets the sprite and parameters,
 * works out the scale that maps the sprite's pixel size to the reference still size, and hides the
 * sprite, so Init must run before PlayCoroutine. PlayCoroutine places the still at a begin pose
 * stretched by the current screen aspect and waits StartWaitTime. It then shows the still, tweens
 * position, rotation and scale to the end pose over MoveTime, and hides it again.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.Scenario2.Player.Section14Ending
{
    public class StillAnimation : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _spriteRenderer;

        //----------

        private static readonly Color HIDE_COLOR = new Color(1f, 1f, 1f, 0f); 
        private static readonly Color SHOW_COLOR = Color.white;

        private CommonParameter _commonParameter;
        private StillParameter _stillParameter;
        /// <summary>
        /// Per-axis factor that makes the sprite occupy ImplementedStillSize units, whatever its
        /// pixel size.
        /// </summary>
        private Vector2 _stillScale;

        //--------------------------------------------------
        // Init
        //--------------------------------------------------

        public void Init(Sprite sprite, CommonParameter commonParameter, StillParameter stillParameter)
        {
            _spriteRenderer.sprite = sprite;
            _commonParameter = commonParameter;
            _stillParameter = stillParameter;

            var spriteSize = _spriteRenderer.sprite.rect;
            var imageSize = _commonParameter.ImplementedStillSize;
            // For example, an ImplementedStillSize of 1280x720 with a 640x360 sprite rect gives a
            // scale of (2, 2).
            _stillScale = new Vector2(imageSize.x / spriteSize.width, imageSize.y / spriteSize.height);

            // The still is invisible (alpha 0) until its start wait has passed.
            _spriteRenderer.color = HIDE_COLOR;
        }

        //--------------------------------------------------
        // Play
        //--------------------------------------------------

        public IEnumerator PlayCoroutine()
        {
            // The begin pose is applied before the wait, so the still sits in place while hidden.
            InitTransform();

            yield return new WaitForSeconds(_stillParameter.StartWaitTime);

            _spriteRenderer.color = SHOW_COLOR;

            PlayPositionAnimation();
            PlayRotationAnimation();
            PlayScaleAnimation();

            yield return new WaitForSeconds(_stillParameter.MoveTime);
            // Waits two more frames after MoveTime before the still is hidden.
            yield return null;
            yield return null;

            _spriteRenderer.color = HIDE_COLOR;
        }

        //---------- Init ----------
        
        private void InitTransform()
        {
            var implementedScreenAspect = _commonParameter.ImplementedScreenAspect;
            // Ratio of the current screen aspect to the reference one. With a 16:9 reference,
            // 1920x1080 gives (9·1920)/(16·1080) = 1, and 2400x1080 gives 21600/17280 = 1.25.
            var aspect = (implementedScreenAspect.y * Screen.width) / (implementedScreenAspect.x * Screen.height);

            var startTransform = _stillParameter.BeginTransform;
            var endTransform = _stillParameter.EndTransform;

            // The begin pose is pushed away from the end pose in proportion to aspect. At 1 it is
            // exactly BeginTransform; at 1.25 the offset from the end is 25% larger. Rotation and
            // scale use the same formula below.
            var position = endTransform.Position + (startTransform.Position - endTransform.Position)*aspect;
            transform.localPosition = new Vector3(position.x, position.y, _commonParameter.PositionZ);
            var rotation = endTransform.Rotation + (startTransform.Rotation - endTransform.Rotation)*aspect;
            transform.localRotation = Quaternion.Euler(rotation);
            var scale = endTransform.Scale + (startTransform.Scale - endTransform.Scale) * aspect;
            // Scale is multiplied by _stillScale so pose values are in reference-still units; z
            // comes from ScaleZ, not from the pose.
            transform.localScale = new Vector3(scale.x * _stillScale.x, scale.y * _stillScale.y, _commonParameter.ScaleZ);
        }

        //---------- Animation ----------

        private void PlayPositionAnimation()
        {
            var endPosition = _stillParameter.EndTransform.Position;
            // Only x and y come from the end pose; z stays at PositionZ, and the move is in local
            // space, matching InitTransform.
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", new Vector3(endPosition.x, endPosition.y, _commonParameter.PositionZ),
                "time", _stillParameter.MoveTime,
                "easetype", _stillParameter.EaseType,
                "isLocal", true));
        }

        private void PlayRotationAnimation()
        {
            var endRotation = _stillParameter.EndTransform.Rotation;
            iTween.RotateTo(gameObject, iTween.Hash(
                "rotation", endRotation,
                "time", _stillParameter.MoveTime,
                "easetype", _stillParameter.EaseType,
                "isLocal", true));
        }

        private void PlayScaleAnimation()
        {
            var endScale = _stillParameter.EndTransform.Scale;
            // The end scale gets the same _stillScale and ScaleZ treatment as the begin scale, so
            // the tween goes between matching units.
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", new Vector3(endScale.x * _stillScale.x, endScale.y * _stillScale.y, _commonParameter.ScaleZ),
                "time", _stillParameter.MoveTime,
                "easetype", _stillParameter.EaseType));
        }
    }
}
