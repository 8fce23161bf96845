/*
 * Slides and fades a page in or out horizontally from its position at Awake, using one position
 * tween and one alpha tween. The offset's sign depends on direction: for a next page the old
 * content leaves toward negative x and the new content enters from positive x, and the reverse for
 * a previous page. Each coroutine waits the tween duration with WaitForSeconds. ResetState snaps
 * both tweens to the resting position and full alpha.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    /// <summary>
    /// 武将表彰投票 選択用ページ切り替え演出
    /// </summary>
    public class SelectionPageChangeAnimation : MonoBehaviour
    {
        [Header("Parameters")]
        [SerializeField] private float _moveDistance = 700.0f;
        [SerializeField] private float _appearTimeSec = 0.3f;
        [SerializeField] private float _disappearTimeSec = 0.05f;
        [SerializeField] private TweenPosition _tweenPosition;
        [SerializeField] private TweenAlpha _tweenAlpha;
        private Vector3 _initLocalPos;

        private void Awake()
        {
            // Resting position captured once; every move is relative to it.
            _initLocalPos = transform.localPosition;
        }

        public IEnumerator AppearCoroutine(bool isNextPage)
        {
            var from = _initLocalPos;
            from.x += isNextPage ? _moveDistance : -_moveDistance;
            yield return MoveAndFadeCoroutine(_appearTimeSec, from, _initLocalPos, 0f, 1f);
        }

        public IEnumerator DisappearCoroutine(bool isNextPage)
        {
            var to = _initLocalPos;
            to.x += isNextPage ? -_moveDistance : _moveDistance;
            yield return MoveAndFadeCoroutine(_disappearTimeSec, _initLocalPos, to, 1f, 0f);
        }

        private IEnumerator MoveAndFadeCoroutine(float time, Vector3 fromLocalPos, Vector3 toLocalPos, float fromAlpha, float toAlpha)
        {
            PlayTweenPosition(time, fromLocalPos, toLocalPos);
            PlayTweenAlpha(time, fromAlpha, toAlpha);
            yield return new WaitForSeconds(time);
        }

        private void PlayTweenPosition(float time, Vector3 fromLocalPos, Vector3 toLocalPos)
        {
            _tweenPosition.from = fromLocalPos;
            _tweenPosition.to = toLocalPos;
            _tweenPosition.duration = time;
            // Resetting before PlayForward restarts the tween from its new from value, even if it
            // was mid-play.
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
            // A zero duration plays both tweens straight to the resting position and alpha 1.
            PlayTweenPosition(0f, _initLocalPos, _initLocalPos);
            PlayTweenAlpha(0f, 1f, 1f);
        }
    }
}
