/*
 * Plays a panel's entrance: it starts invisible at a given local x, waits, then fades in while
 * sliding to local x 0 with an ease-out curve. The finish callback runs after the delay plus the
 * tween time, and is not tied to the tweens actually finishing.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

namespace Wizary.StorySelectionWorld {
  public sealed class WorldPanelEntranceAnimation : MonoBehaviour {
    [SerializeField] private UIPanel _uiPanel;

    public void Play(float time, float delay, float moveStartPosX, Action finishCallback) {
      StartCoroutine(PlayCoroutine(time, delay, moveStartPosX, finishCallback));
    }

    private IEnumerator PlayCoroutine(float time, float delay, float moveStartPosX, Action finishCallback) {
      _uiPanel.alpha = 0;

      var beforePos = transform.localPosition;
      // Only x is replaced, so y and z keep their layout values; the tween below always ends at x
      // 0 whatever x the panel had before.
      transform.localPosition = new Vector3(moveStartPosX, beforePos.y, beforePos.z);

      yield return new WaitForSeconds(delay);

      TweenAlpha.Begin(_uiPanel.gameObject, time, 1);
      iTween.MoveTo(gameObject, iTween.Hash(
        "x", 0f,
        "time", time,
        "islocal", true,
        "easetype", iTween.EaseType.easeOutExpo)
      );

      yield return new WaitForSeconds(time);

      finishCallback?.Call();
    }
  }
}
