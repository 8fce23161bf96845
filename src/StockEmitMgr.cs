/*
 * Records outgoing messages under a sequence key and tracks the send-side counter and ack timing.
 * Each stocked message goes into the inherited pending list and, unless its "pubSeq" value was
 * already seen, into a separate full history that outlives pending-list clears. Lookups by number
 * try the pending list first and fall back to that history. SetReceiveAck and SetEmitTime work as
 * a pair: an ack sets a flag that lets the next emit move the ack-check time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//=============================================================================
//
// emitメソッドによって送信したメッセージを保存しておくクラス
//
//=============================================================================
public class StockEmitMgr : StockSequenceMgr
{
    public static float WAIT_ACK_TIMEOUT = 3.0f;
    public static float ACK_NOT_RECEIVE_LOG_TIME = 15.0f;
    public int SequenceNumber { get; private set; }             //!< 送信済メッセージのシーケンス番号
    public long EmitToAckCheckTime { get; private set; }        //!< 時間監視局でAck受信とみなされる時間
    public bool IsReceiveAck { get; private set; }              //!< Ackを受け取ったかどうか

    private long _emitTime;
    /// <summary>
    /// Full send history, kept apart from the pending list; Recovery leaves it intact and only
    /// ResetSequence empties it.
    /// </summary>
    private List<Dictionary<string, object>> _pubSequenceSendAllData = new List<Dictionary<string, object>>();
    

    public StockEmitMgr(string name) : base(name)
    {
        SequenceNumber = 1;
    }

    /// <summary>
    /// 送信の行ったメッセージを保存する
    /// </summary>
    public override void StockData(Dictionary<string, object> data)
    {
        // The pending list always gets the message, even when the history below rejects it as a
        // duplicate.
        base.StockData(data);

        var isHit = false;

        if (_pubSequenceSendAllData.Count > 0)
        {
            for (var i = 0; i < _pubSequenceSendAllData.Count; i++)
            {
                // object.Equals compares the boxed values, so a string "3" and an int 3 count as
                // different; a message with no "pubSeq" never matches and is always added.
                if (_pubSequenceSendAllData[i].ContainsKey("pubSeq") &&
                    data.ContainsKey("pubSeq") &&
                    object.Equals(_pubSequenceSendAllData[i]["pubSeq"], data["pubSeq"]))
                {
                    isHit = true;
                    break;
                }
            }
        }

        if (!isHit)
        {
            _pubSequenceSendAllData.Add(data);
        }
    }

    /// <summary>
    /// 送信予定のメッセージのシーケンス番号を加算する
    /// </summary>
    public void AddSequenceNumber()
    {
        SequenceNumber++;
    }

    /// <summary>
    /// 送信予定のメッセージのシーケンス番号をリセットする
    /// </summary>
    public void ResetSequence()
    {
        SequenceNumber = 1;
        _pubSequenceSendAllData.Clear();
    }

    /// <summary>
    /// 指定したシーケンス番号の内容を取得
    /// </summary>
    /// <param name="num">シーケンス番号</param>
    public Dictionary<string, object> GetSelectData(int num)
    {
        //まずは_sequenceDataListから検索
        var retDicData = sequenceDataList.FirstOrDefault(d => GetSequenceNumber(d) == num);

        //ここでいらないと思うけど、何かの境目を取りこぼさないように保険。なかったら_pubSequenceSendAllDataから検索
        if (retDicData == null)
        {
            // GetSequenceNumber yields 0 for a message lacking the key, so asking for 0 can return
            // such a message.
            retDicData = _pubSequenceSendAllData.FirstOrDefault(d => GetSequenceNumber(d) == num);
        }

        return retDicData;
    }

    /// <summary>
    /// まずは見つからないけどとにかくこの数値のデータを探してきてほしいという人の為の処理。（緊急対処用なのでなるべくなら使わないことを推奨。パケットロス時の対処法が十分に思いつかなかった時用の安全対策）
    /// </summary>
    public Dictionary<string, object> GetAllSelectData(int num)
    {
        return _pubSequenceSendAllData.FirstOrDefault(d => GetSequenceNumber(d) == num);
    }

    /// <summary>
    /// 通信が途切れた時、再送信通信要求の為に送る通信の時に、通信の先頭に詰める
    /// </summary>
    /// <param name="info">Info.</param>
    public void FirstAddSequenceDataList(Dictionary<string, object> info)
    {
        lock (sequenceDataList)
        {
            sequenceDataList.Insert(0, info);
        }
    }

    /// <summary>
    /// 全要素を取得(移譲用）
    /// </summary>
    /// <returns>送信データのリスト</returns>
    public List<Dictionary<string, object>> GetSequenceAllData()
    {
        // Returns the live list, not a copy, so a caller's changes alter this stock directly.
        return sequenceDataList;
    }

    /// <summary>
    /// Sets the next send number and empties the pending list, but keeps the send history.
    /// </summary>
    public void Recovery(int sequenceNumber)
    {
        SequenceNumber = sequenceNumber;
        ClearSequenceDataList();
    }

    /// <summary>
    /// 最終送信時刻を記録する
    /// </summary>
    /// <param name="emitTime">今回の送信時刻</param>
    public void SetEmitTime(long emitTime)
    {
        _emitTime = emitTime;
        // The check time moves only on the first emit after an ack, so it stays at the oldest
        // unacknowledged send: ack, emit at 100, emit at 105 leaves it at 100 while _emitTime
        // becomes 105. Before any ack it keeps its default 0.
        if (IsReceiveAck)
        {
            SetEmitToAckCheckTime(emitTime);
        }
        IsReceiveAck = false;
    }

    /// <summary>
    /// ACK判定で使用する時間を記録する
    /// </summary>
    /// <param name="time">今回の送信時刻</param>
    public void SetEmitToAckCheckTime(long time)
    {
        EmitToAckCheckTime = time;
    }

    public void SetReceiveAck()
    {
        IsReceiveAck = true;
    }

    /// <summary>
    /// 最終送信時刻を取得する
    /// </summary>
    /// <returns>最終送信時刻</returns>
    public long GetEmitTime()
    {
        return _emitTime;
    }
}
