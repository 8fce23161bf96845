using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// ゲーム内で中断や再開可能なタイマーすべてが継承するクラス
/// 一定時間待機して指定の関数を実行します。
/// </summary>
public class Timer
{
    /// <summary>
    /// Counts down by frame time, then fires its event once and marks itself ended.
    /// </summary>
    public delegate void OnEndDelegate();
    public event OnEndDelegate onEndEvent;
    public float RemainTimeSec;
    public bool IsEnd { get; protected set; }

    /// <summary>
    /// タイマー生成
    /// </summary>
    /// <param name="time"></param>
    /// <param name="onEndEvent"></param>
    public Timer(float time, OnEndDelegate onEndEvent)
    {
        this.RemainTimeSec = time;
        this.onEndEvent = onEndEvent;
        // Nothing runs until the first Update call.
        this.IsEnd = false;
    }

    /// <summary>
    /// タイマーの更新
    /// </summary>
    public virtual void Update()
    {
        if (IsEnd)
        {
            return;
        }

        // A zero or negative time fires on the first Update.
        RemainTimeSec -= Time.deltaTime;
        if (RemainTimeSec > 0f)
        {
            return;
        }
        // IsEnd is set before the event runs, so the callback already sees this timer as ended.
        IsEnd = true;
        CallEvent();
    }

    /// <summary>
    /// 登録されているイベントを実行
    /// </summary>
    public void CallEvent()
    {
        onEndEvent.Invoke();
    }

    /// <summary>
    /// タイマーの中止
    /// </summary>
    public void Cancel()
    {
        // Stops the timer without calling the event.
        IsEnd = true;
    }

    /// <summary>
    /// waitTime秒後に処理を実行。
    /// </summary>
    /// <param name="waitTime">待ち時間</param>
    /// <param name="process">実行する処理</param>
    /// <returns></returns>
    public static IEnumerator DelayMethod(float waitTime, Action process)
    {
        // This only waits when it is run as a coroutine, for example through StartCoroutine.
        yield return new WaitForSeconds(waitTime);
        if (process != null) {
            process();
        }
    }

}   // class Timer
