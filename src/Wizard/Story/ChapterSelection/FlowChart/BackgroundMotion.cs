/*
 * Wraps a TweenPosition so the motion can be restarted from its beginning, or halted with the
 * object snapped back to its local origin.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Wizard.Story.ChapterSelection.FlowChart
{
    public class BackgroundMotion : MonoBehaviour
    {
        [SerializeField]
        private TweenPosition _tweenPosition;

        private void Awake()
        {
            // Starts stopped, so the tween does not run until Play.
            Stop();
        }

        public void Play()
        {
            _tweenPosition.enabled = true;
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
        }

        public void Stop()
        {
            _tweenPosition.enabled = false;
            transform.localPosition = Vector3.zero;
        }
    }
}
