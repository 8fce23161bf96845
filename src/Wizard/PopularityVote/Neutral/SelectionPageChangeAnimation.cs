/*
 * Slides and fades the selection page during a page change. Appear and disappear offset
 * horizontally from the local position captured in Awake. Each starts the position and alpha
 * tweens together and waits out their duration, and ResetState snaps the page back to rest.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// 要素表示ページのアニメーションを制御するクラス
    /// </summary>
    public class SelectionPageChangeAnimation : MonoBehaviour
    {
        [SerializeField] private TweenPosition _tweenPosition;
        [SerializeField] private TweenAlpha _tweenAlpha;

        [Header("Parameters")]
        [SerializeField]
        private float _moveDistance = 700;

        [SerializeField] private float _appearTimeSec = 0.3f;
        [SerializeField] private float _disappearTimeSec = 0.05f;

        private Vector3 _initLocalPos;

        private void Awake()
        {
            // Captured once, so every offset is measured from the resting position rather than
            // from a point in the middle of a tween.
            _initLocalPos = transform.localPosition;
        }

        public IEnumerator AppearCoroutine(bool isNextPage)
        {
            var movedLocalPos = _initLocalPos;
            // The next page comes in from the right. With the default 700, it moves from x+700 to
            // x while fading from 0 to 1 over 0.3 s.
            movedLocalPos.x += isNextPage ? _moveDistance : -_moveDistance;
            yield return MoveAndFadeCoroutine(_appearTimeSec, movedLocalPos, _initLocalPos, 0, 1);
        }

        public IEnumerator DisappearCoroutine(bool isNextPage)
        {
            var movedLocalPos = _initLocalPos;
            // Leaves toward the side opposite to where a page appears. For the next page, it moves
            // from x to x−700 and fades out over 0.05 s.
            movedLocalPos.x += isNextPage ? -_moveDistance : _moveDistance;
            yield return MoveAndFadeCoroutine(_disappearTimeSec, _initLocalPos, movedLocalPos, 1, 0);
        }

        private IEnumerator MoveAndFadeCoroutine(float time, Vector3 fromLocalPos, Vector3 toLocalPos, float fromAlpha,
            float toAlpha)
        {
            PlayTweenPosition(time, fromLocalPos, toLocalPos);
            PlayTweenAlpha(time, fromAlpha, toAlpha);

            // The tweens run on their own; this wait only lets callers yield until the tweens
            // should be done.
            yield return new WaitForSeconds(time);
        }

        private void PlayTweenPosition(float time, Vector3 fromLocalPos, Vector3 toLocalPos)
        {
            _tweenPosition.from = fromLocalPos;
            _tweenPosition.to = toLocalPos;
            _tweenPosition.duration = time;
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
        }

        private void PlayTweenAlpha(float time, float fromAlpha, float toAlpha)
        {
            _tweenAlpha.from = fromAlpha;
            _tweenAlpha.to = toAlpha;
            _tweenAlpha.duration = time;
            _tweenAlpha.ResetToBeginning();
            _tweenAlpha.PlayForward();
        }

        public void ResetState()
        {
            // Zero duration with equal start and end puts the page at rest, fully opaque.
            PlayTweenPosition(0, _initLocalPos, _initLocalPos);
            PlayTweenAlpha(0, 1, 1);
        }
    }
}
