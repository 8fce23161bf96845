/*
 * Starts every TweenAnimation under this object at once. Once all of them report they have ended,
 * it calls a completion callback. It also shows a particle effect at this object's position after
 * a set delay. Play gathers the child animations and starts each one. It then runs both coroutines
 * on UIManager when one exists, and otherwise on this object. GetChildObject gives indexed access
 * to the serialized object array.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    [ExecuteAlways]
    public partial class TweenAnimationGroup : MonoBehaviour
    {
        private List<TweenAnimation> _tweenAnimationList = new List<TweenAnimation>();

        [SerializeField]
        private ParticleSystem _effect;
        [SerializeField]
        private float _effectDelayTime;

        [SerializeField]
        private GameObject[] _gameObjects;

        public void Play(System.Action onComplete)
        {
            CollectTweenAnimation();

            foreach (var tweenAnimation in _tweenAnimationList)
            {
                tweenAnimation.Play();
            }

            if (UIManager.GetInstance() != null)
            {
                // A coroutine stops when its host object is disabled or destroyed, so running on
                // UIManager ties these coroutines to UIManager's lifetime rather than this
                // object's.
                UIManager.GetInstance().StartCoroutine(OnPlayComplete(onComplete));
                UIManager.GetInstance().StartCoroutine(PlayEffect(_effectDelayTime));
            }
            else
            {
                StartCoroutine(OnPlayComplete(onComplete));
                StartCoroutine(PlayEffect(_effectDelayTime));
            }
        }

        IEnumerator OnPlayComplete(System.Action onComplete)
        {
            // With no callback, nothing waits for the animations.
            if (onComplete == null)
            {
                yield break;
            }

            // Checks once per frame. With no child animations, AnimationAllEnd is true at once and
            // the callback runs on the first pass.
            while (!AnimationAllEnd())
            {
                yield return null;
            }

            onComplete.Call();
        }

        private IEnumerator PlayEffect(float delay)
        {
            if (_effect == null)
            {
                yield break;
            }

            // The effect is turned off and moved to this object's position, then turned on again
            // once the delay has passed.
            _effect.gameObject.SetActive(false);
            _effect.gameObject.transform.position = this.gameObject.transform.position;
            yield return new WaitForSeconds(delay);
            _effect.gameObject.SetActive(true);
        }

        private bool AnimationAllEnd()
        {
            bool result = true;

            foreach (var tweenAnimation in _tweenAnimationList)
            {
                // Using &= checks every animation, and any one still playing makes the result
                // false.
                result &= tweenAnimation.IsPlayEnd();
            }

            return result;
        }

        private void CollectTweenAnimation()
        {
            _tweenAnimationList = gameObject.GetComponentsInChildren<TweenAnimation>().ToList();
        }

        public GameObject GetChildObject(int index)
        {
            // Only the upper bound is checked: an index past the end returns null, but a negative
            // index throws.
            if(index < _gameObjects.Length)
            {
                return _gameObjects[index];
            }
            return null;
        }
    }

}
