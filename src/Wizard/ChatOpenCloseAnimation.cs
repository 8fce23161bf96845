/*
 * Moves the object between the closed and open positions by Progress, which Update advances while
 * the state is OPENING or CLOSING. The start methods store a callback, set the state and call Step
 * with no time, which applies the current position. When Progress reaches its end, Step sets the
 * final state and runs the callback once. Reversing partway continues from the current Progress. A
 * new start replaces a pending callback without calling it.
 */
using System;
using UnityEngine;

namespace Wizard
{
  /// <summary>
  /// Slides a chat input panel (text or stamps) between its closed and open places. The chat log
  /// follows the panel's height as the animation runs (Progress: 0 closed, 1 open).
  /// </summary>
  public class ChatOpenCloseAnimation : MonoBehaviour
  {
    public enum eState
    {
      CLOSED,
      OPENING,
      OPENED,
      CLOSING,
    }

    [SerializeField] private Vector3 _closePosition = Vector3.zero;
    [SerializeField] private Vector3 _openPosition = Vector3.zero;
    // The panel's height when open: how far the chat log shrinks.
    [SerializeField] private float _openHeight = 0f;
    [SerializeField] private float _duration = 0.2f;

    private Action _onAnimationEnd;

    public eState State { get; private set; } = eState.CLOSED;

    public bool IsOpen
    {
      get { return State == eState.OPENING || State == eState.OPENED; }
    }

    public float Progress { get; private set; }

    public float CurrentHeight
    {
      get { return _openHeight * Progress; }
    }

    public void Init(bool isOpen)
    {
      _onAnimationEnd = null;
      // Init places the panel with no animation and no callback.
      State = isOpen ? eState.OPENED : eState.CLOSED;
      Progress = isOpen ? 1f : 0f;
      Apply();
    }

    public void ToggleStateAndStartAnimation()
    {
      if (IsOpen)
      {
        StartCloseAnimation();
      }
      else
      {
        StartOpenAnimation();
      }
    }

    public void StartOpenAnimation(Action onAnimationEnd = null)
    {
      _onAnimationEnd = onAnimationEnd;
      State = eState.OPENING;
      // When the panel is already fully open, this zero step finishes at once, so the callback
      // runs before the call returns.
      Step(0f);
    }

    public void StartCloseAnimation(Action onAnimationEnd = null)
    {
      _onAnimationEnd = onAnimationEnd;
      State = eState.CLOSING;
      Step(0f);
    }

    private void Update()
    {
      Step(Time.deltaTime);
    }

    private void Step(float deltaTime)
    {
      if (State != eState.OPENING && State != eState.CLOSING)
      {
        return;
      }
      // A duration of 0 or less finishes in one step. At 0.2 s and 0.05 s per frame the step is
      // 0.25, so the animation takes four frames.
      float delta = _duration > 0f ? deltaTime / _duration : 1f;
      Progress = Mathf.Clamp01(Progress + (State == eState.OPENING ? delta : -delta));
      Apply();
      if ((State == eState.OPENING && Progress >= 1f) || (State == eState.CLOSING && Progress <= 0f))
      {
        State = State == eState.OPENING ? eState.OPENED : eState.CLOSED;
        // The callback is cleared before it runs, so a callback that starts another animation
        // keeps that animation's own callback.
        Action onEnd = _onAnimationEnd;
        _onAnimationEnd = null;
        onEnd.Call();
      }
    }

    private void Apply()
    {
      transform.localPosition = Vector3.Lerp(_closePosition, _openPosition, Progress);
    }
  }
}
