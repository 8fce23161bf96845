/*
 * Plays every UITweener on its own GameObject together and reports when playback is over. Play
 * collects the tweens again, sets each tween's duration so that delay plus duration equals
 * _duration, and restarts them from the beginning. A finished callback then clears _isPlaying,
 * which IsPlayEnd reads.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
    [ExecuteAlways]
    public class TweenAnimation : MonoBehaviour
    {
        [SerializeField]
        private float _duration;
        private List<UITweener> _tweenList = new List<UITweener>();
        private bool _isPlaying;

        public void Play()
        {
            _isPlaying = true;
            CollectTween();
            SetupTweenParam();

            foreach (var tween in _tweenList)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
                // The flag clears on whichever tween finishes first; the duration setup is meant
                // to make all of them end together at _duration.
                tween.SetOnFinished(() => { _isPlaying = false; });
            }
        }

        private void CollectTween()
        {
            _tweenList = gameObject.GetComponents<UITweener>().ToList();
        }

        private void SetupTweenParam()
        {
            foreach (var tween in _tweenList)
            {
                // _duration 1 with delay 0.3 gives duration 0.7, so the tween still ends at 1
                // second.
                tween.duration = _duration - tween.delay;
            }
        }

        public bool IsPlayEnd()
        {
            return !_isPlaying;
        }
    }
}
