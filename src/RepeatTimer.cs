/*
 * Countdown timer that fires its end event on reaching zero, then rewinds to the interval given at
 * construction, so it fires again every interval while Update keeps being called.
 */
using UnityEngine;

/// <summary>
/// 再使用可能なタイマー
/// </summary>
public class RepeatTimer : Timer
{
    private float interval;

    public RepeatTimer(float time, OnEndDelegate onEndEvent) : base(time, onEndEvent)
    {
        this.interval = time;
    }

    public override void Update()
    {
        if (IsEnd)
        {
            return;
        }

        RemainTimeSec -= Time.deltaTime;
        if (RemainTimeSec > 0f)
        {
            return;
        }

        IsEnd = true;
        OnFinish();
    }

    /// <summary>
    /// 終了時にタイマーの初期化を行う
    /// </summary>
    private void OnFinish()
    {
        CallEvent();
        // Rewinding to the full interval drops any time overshot past zero.
        RemainTimeSec = interval;
        IsEnd = false;
    }

}   // class RepeatTimer
