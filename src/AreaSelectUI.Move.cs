using System;
using System.Collections;
using UnityEngine;

public partial class AreaSelectUI
{
  /// <summary>
  /// Slides a part of the screen to a local x over time seconds, then calls onFinish. A time of
  /// zero places it at once and calls onFinish right away.
  /// </summary>
  public void MoveToScreenObj(GameObject target, float localPosX, float time, Action onFinish = null)
  {
    if (Mathf.Approximately(time, 0.0f) || !gameObject.activeInHierarchy)
    {
      Vector3 newPosition = target.transform.localPosition;
      newPosition.x = localPosX;
      target.transform.localPosition = newPosition;
      if (onFinish != null)
      {
        onFinish();
      }
      return;
    }

    iTween.MoveTo(target, iTween.Hash("islocal", true, "x", localPosX, "time", time));
    if (onFinish != null)
    {
      StartCoroutine(CallAfter(time, onFinish));
    }
  }

  private static IEnumerator CallAfter(float time, Action onFinish)
  {
    yield return new WaitForSeconds(time);
    onFinish();
  }
}
