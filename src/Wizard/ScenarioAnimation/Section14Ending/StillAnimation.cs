/*
 * Animates one still image. Init sets the sprite and computes a scale that maps the sprite's pixel
 * size to its authored size. It then places the transform between the begin and end poses
 * according to how the screen's aspect ratio differs from the authored one. PlayCoroutine waits
 * its start delay, shows the sprite, tweens position, rotation and scale to the end pose over the
 * move time, then hides it. Init must run before PlayCoroutine, because both read the parameters
 * it stores.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.ScenarioAnimation.Section14Ending
{
    /// <summary>
    /// 静止絵アニメーション.
    /// </summary>
    public class StillAnimation : MonoBehaviour
    {
        /// <summary>
        /// The hidden and visible colors differ only in alpha; Awake starts the sprite hidden.
        /// </summary>
        private static readonly Color OffColor = new Color(1f, 1f, 1f, 0f);

        private static readonly Color OnColor = new Color(1f, 1f, 1f, 1f);

        [SerializeField]
        private SpriteRenderer _spriteRenderer = null;

        private CommonParameter _commonParam;

        private StillParameter _stillParam;

        private Vector2 _stillScale;

        private void Awake()
        {
            _spriteRenderer.color = OffColor;
        }

        public void Init(CommonParameter commonParam, StillParameter stillParam, Sprite sprite)
        {
            _commonParam = commonParam;
            _stillParam = stillParam;
            _spriteRenderer.sprite = sprite;

            // 実装時のサイズから拡大率を割り出し.
            Rect imageSize = _spriteRenderer.sprite.rect;
            Vector2 implementedStillSize = _commonParam.ImplementedStillSize;
            // For example, an authored size of 1024x768 with a 512x384 sprite gives a scale of 2
            // on both axes.
            _stillScale = new Vector2(
                implementedStillSize.x / imageSize.width,
                implementedStillSize.y / imageSize.height);

            InitTransform();
        }

        public IEnumerator PlayCoroutine()
        {
            yield return new WaitForSeconds(_stillParam.BeginWaitTimeSec);

            _spriteRenderer.color = OnColor;

            PlayPositionAnimation();
            PlayRotationAnimation();
            PlayScaleAnimation();

            yield return new WaitForSeconds(_stillParam.MoveTimeSec);

            // Hides the sprite two frames after the move time has elapsed.
            yield return null;
            yield return null;
            _spriteRenderer.color = OffColor;
        }

        private void InitTransform()
        {
            // 実装時の縦横比から現在の端末の縦横比間の補間率を割り出し.
            Vector2 implementedAspect = _commonParam.ImplementedScreenAspect;
            // Current aspect divided by the authored aspect. An authored 16:9 on a 16:9 screen
            // gives 1, so the begin pose is used. A 4:3 screen gives (9*4)/(16*3) = 0.75, a
            // quarter of the way toward the end pose. Values above 1 go past the begin pose.
            float interpolation =
                (implementedAspect.y * Screen.width) / (implementedAspect.x * Screen.height);

            AnimationTransform beginTransform = _stillParam.BeginTransform;
            AnimationTransform endTransform = _stillParam.EndTransform;

            // 各数値を割り出して適用.
            Vector2 position = endTransform.Position + (beginTransform.Position - endTransform.Position) * interpolation;
            transform.localPosition = new Vector3(position.x, position.y, _commonParam.PositionZ);

            Vector3 rotation = endTransform.Rotation + (beginTransform.Rotation - endTransform.Rotation) * interpolation;
            transform.localRotation = Quaternion.Euler(rotation);

            Vector2 scale = endTransform.Scale + (beginTransform.Scale - endTransform.Scale) * interpolation;
            // Pose scales are multiplied by _stillScale, so they are in authored-size units; z
            // always uses the common ScaleZ.
            transform.localScale = new Vector3(
                scale.x * _stillScale.x,
                scale.y * _stillScale.y,
                _commonParam.ScaleZ);
        }

        private void PlayPositionAnimation()
        {
            Vector2 position = _stillParam.EndTransform.Position;
            // Moves in local space, matching the localPosition that InitTransform set.
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", new Vector3(position.x, position.y, _commonParam.PositionZ),
                "time", _stillParam.MoveTimeSec,
                "easetype", _stillParam.EaseType,
                "isLocal", true));
        }

        private void PlayRotationAnimation()
        {
            iTween.RotateTo(gameObject, iTween.Hash(
                "rotation", _stillParam.EndTransform.Rotation,
                "time", _stillParam.MoveTimeSec,
                "easetype", _stillParam.EaseType));
        }

        private void PlayScaleAnimation()
        {
            Vector2 scale = _stillParam.EndTransform.Scale;
            // The target applies _stillScale again, so the end scale is in the same units
            // InitTransform used.
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", new Vector3(scale.x * _stillScale.x, scale.y * _stillScale.y, _commonParam.ScaleZ),
                "time", _stillParam.MoveTimeSec,
                "easetype", _stillParam.EaseType));
        }
    }
}
