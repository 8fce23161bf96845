using System.Collections.Generic;
using System.Linq;

/// <summary>
/// タイマーのマネージャークラス
/// </summary>
public class TimerMgr
{
    /// <summary>
    /// Owns the timers it updates, and drops each one once IsEnd is true.
    /// </summary>
    private IList <Timer> timerList = new List<Timer>();


    /// <summary>
    /// タイマーを全て解放する
    /// </summary>
    public void Dispose()
    {
        timerList.Clear();
    }

    /// <summary>
    /// 各タイマーの更新処理を実行する
    /// </summary>
    public void Update()
    {
        // Walking backwards keeps RemoveAt from skipping the next entry. A timer added during a
        // callback waits until the next Update.
        for (int i=timerList.Count-1; 0<=i; i-=1) {
            var timer = timerList[ i ];
            timer.Update();

            // 終了が確定済みタイマーを削除
            if ( timer.IsEnd == true ) {
                timerList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// タイマー登録
    /// </summary>
    /// <param name="timer"></param>
    public void Add(Timer timer)
    {
        timerList.Add(timer);
    }

    /// <summary>
    /// タイマー削除
    /// </summary>
    /// <param name="timer"></param>
    public void Remove(Timer timer)
    {
        timerList.Remove( timer );
    }

    /// <summary>
    /// 強制的に全てのタイマーを終了させる。
    /// </summary>
    public void Flush()
    {
        // Fires every listed timer that has not ended once, soonest first. Repeat timers
        // fire only once here. The list is cleared afterwards.
        foreach (Timer timer in timerList.Where( x => x.IsEnd == false ).OrderBy( x => x.RemainTimeSec ) ) {
            timer.CallEvent();
        }
        timerList.Clear();
    }

}   // class TimerMgr
