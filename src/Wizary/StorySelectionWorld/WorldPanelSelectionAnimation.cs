/*
 * Animates the chosen panel: it is made fully visible, its effect is turned on and it moves to a
 * target world position with an ease-out curve. The full version adds a 0.1 second start delay and
 * one full turn around the y axis, while the short version jumps to x -5 at the target's y and z
 * and moves without delay or rotation.
 */
using System.Collections;
using UnityEngine;

namespace Wizary.StorySelectionWorld {
  public sealed class WorldPanelSelectionAnimation : MonoBehaviour {
    private static readonly float MOVE_TIME = 0.3f;
    private static readonly float MOVE_DELAY = 0.1f;
    private static readonly float SHORT_MOVE_TIME = 0.3f;
    private static readonly float SHORT_MOVE_DELAY = 0;
    private static readonly float SHORT_MOVE_START_POS_X = -5f;
    private static readonly float ROTATION_TIME = 1f;
    private static readonly float ROTATION_START_DEGREE = 0;
    private static readonly float ROTATION_END_DEGREE = 360f;
    private static readonly float ROTATION_DEGREE_DIFFERENCE =
        ROTATION_END_DEGREE - ROTATION_START_DEGREE;

    [SerializeField] private UIPanel _uiPanel;
    [SerializeField] private GameObject _effect;

    public void Play(Vector3 moveEndPos) {
      _uiPanel.alpha = 1;

      _effect.SetActive(true);

      PlayMoveAnimation(MOVE_TIME, MOVE_DELAY, moveEndPos);
      StartCoroutine(PlayRotationAnimationCoroutine());
    }

    public void PlayShortVersion(Vector3 moveEndPos) {
      _uiPanel.alpha = 1;

      _effect.SetActive(true);

      // Uses world position, matching the move tween which runs with islocal false.
      transform.position = new Vector3(SHORT_MOVE_START_POS_X, moveEndPos.y, moveEndPos.z);
      PlayMoveAnimation(SHORT_MOVE_TIME, SHORT_MOVE_DELAY, moveEndPos);
    }

    private void PlayMoveAnimation(float time, float delay, Vector3 endPos) {
      iTween.MoveTo(gameObject, iTween.Hash(
        "position", endPos,
        "time", time,
        "delay", delay,
        "islocal", false,
        "easetype", iTween.EaseType.easeOutExpo)
      );
    }

    private IEnumerator PlayRotationAnimationCoroutine() {
      var time = 0f;

      while (time < ROTATION_TIME) {
        time = Mathf.Min(time + Time.deltaTime, ROTATION_TIME);

        // x goes from -1 at the start to 0 at the end, giving an ease-out quartic of 360 times (1
        // - x^4); halfway through, x is -0.5, x^4 is 0.0625 and the angle is 337.5 degrees.
        var x = time / ROTATION_TIME - 1;
        var rot = -(ROTATION_DEGREE_DIFFERENCE * (Mathf.Pow(x, 4) - 1)) + ROTATION_START_DEGREE;
        transform.localEulerAngles = new Vector3(0f, rot, 0f);

        yield return null;
      }

      // The last frame reaches 360 degrees, which looks the same as 0, so resetting to zero leaves
      // no visible jump.
      transform.localEulerAngles = Vector3.zero;
    }
  }
}
