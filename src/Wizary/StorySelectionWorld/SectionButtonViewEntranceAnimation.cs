/*
 * Slides the section button view in from the right using iTween, and lets a coroutine wait until
 * the slide ends. The full and short versions share one routine and differ only in the delay: 0.1
 * s for the full version and none for the short one.
 */
using System.Collections;
using UnityEngine;

namespace Wizary.StorySelectionWorld
{
    public sealed class SectionButtonViewEntranceAnimation : MonoBehaviour
    {
        private static readonly float MOVE_TIME = 0.3f;
        private static readonly float MOVE_DELAY = 0.1f;
        private static readonly float MOVE_START_POS_X = 1000.0f;

        private static readonly float SHORT_MOVE_TIME = 0.3f;
        private static readonly float SHORT_MOVE_DELAY = 0.0f;
        private static readonly float SHORT_MOVE_START_POS_X = 1000.0f;

        public IEnumerator PlayCoroutine()
        {
            yield return PlayMoveAnimationCoroutine(MOVE_TIME, MOVE_DELAY, MOVE_START_POS_X);
        }

        public IEnumerator PlayShortVersionCoroutine()
        {
            yield return PlayMoveAnimationCoroutine(SHORT_MOVE_TIME, SHORT_MOVE_DELAY, SHORT_MOVE_START_POS_X);
        }

        private IEnumerator PlayMoveAnimationCoroutine(float time, float delay, float startPosX)
        {
            // MoveFrom places the object at local x 1000 and eases it back to its current local
            // position with easeOutExpo.
            iTween.MoveFrom(gameObject, iTween.Hash(
                "x", startPosX,
                "time", time,
                "delay", delay,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo));
            // Waits for the delay plus the move time so the caller resumes after the tween ends:
            // 0.4 s for the full version and 0.3 s for the short one.
            yield return new WaitForSeconds(delay + time);
        }
    }
}
