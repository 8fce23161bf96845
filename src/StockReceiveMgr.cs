/*
 * Tracks incoming messages by sequence number and how far they have been processed. A message can
 * be screened with IsNoStockData and CheckStockData against SequenceAlreadyNumber and the pending
 * list, then stocked and read back with GetFrontData or FindData, while
 * UpdateSequenceAlreadyNumber advances the processed mark. OppoDisconnect messages get a number
 * assigned locally, one past the processed mark, and that number bypasses the duplicate checks.
 * Every message handled here must carry a "uri" entry, or the lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//=============================================================================
//
// onメソッドによって取得したメッセージを、シーケンス番号ごとどこまで実行したか
// 管理するクラス
//
//=============================================================================
public class StockReceiveMgr : StockSequenceMgr
{
    public int SequenceAlreadyNumber { get; private set; }                  //!< 処理済みのメッセージのシーケンス番号

    /// <summary>
    /// Numbers assigned to OppoDisconnect messages; CheckStockData accepts any message carrying one
    /// of them.
    /// </summary>
    private List<int> DisConnectIndexList = new List<int>();

    public StockReceiveMgr(string name) : base(name)
    {
    }

    /// <summary>
    /// 受け取ったメッセージを各キューに振り分ける
    /// </summary>
    public override void StockData(Dictionary<string, object> data)
    {
        base.StockData(data);

        var uriName = data["uri"].ToString();

        if (uriName == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.TurnEnd] ||
            uriName == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.TurnEndFinal])
        {
            // TurnEnd and TurnEndFinal both set the agent's action-sequence flag when stocked.
            Wizard.ToolboxGame.RealTimeNetworkAgent.SetGungnirSendActionSequence(true);
        }
    }

    /// <summary>
    /// 受け取ったメッセージの先頭データを取得する
    /// </summary>
    /// <returns>先頭要素</returns>
    public Dictionary<string, object> GetFrontData()
    {
        if (sequenceDataList.Count == 0)
        {
            return null;
        }

        // -1 marks that no minimum is chosen yet; the linear scan keeps the first item with the
        // smallest number, e.g. stock 7, 5, 6 returns the 5.
        var minNum = -1;
        var minData = new Dictionary<string, object>();
        foreach (var item in sequenceDataList)
        {
            //最小値をまずとる
            if (minNum == -1 || GetSequenceNumber(item) < minNum)
            {
                minNum = GetSequenceNumber(item);
                minData = item;
            }
        }

        return minData;
    }
    public Dictionary<string, object> FindData(int sequenceNum)
    {
        if (sequenceDataList.Count == 0)
        {
            return null;
        }

        // Returns the first match, or null when none has that number.
        return sequenceDataList.Find((x) =>
            GetSequenceNumber(x) == sequenceNum
            );
    }

    /// <summary>
    /// キューにストックされているメッセージの、最新のシーケンス番号取得
    /// </summary>
    ///
    /// <returns>シーケンス番号</returns>
    public int GetMaxSequenceNumber()
    {
        if (sequenceDataList.Count == 0)
        {
            return SequenceAlreadyNumber;
        }

        // Walks the unbroken run after the processed mark: with mark 4 and stock 5, 6, 8 it finds
        // 5, then 6, misses 7 and returns 6. With no 5 stocked it returns 4.
        var maxSequenceNumber = SequenceAlreadyNumber;

        bool isFind;
        do
        {
            isFind = false;

            foreach (var item in sequenceDataList)
            {
                if (GetSequenceNumber(item) == maxSequenceNumber + 1)
                {
                    maxSequenceNumber = GetSequenceNumber(item);
                    isFind = true;
                    break;
                }
            }
        } while (isFind);

        return maxSequenceNumber;
    }

    /// <summary>
    /// 受け取ったデータがすでにストックしていたりした場合にfalseを返す
    /// </summary>
    /// <returns>ストックするのならtrue、ストックするのをやめるならfalse</returns>
    public bool CheckStockData(Dictionary<string, object> data)
    {
        // Numbers from SettingOppoDisconnectSequenceNumber skip every check below.
        if (DisConnectIndexList.Any(d => d == GetSequenceNumber(data)))
        {
            return true;
        }

        var dataSequenceNumber = GetSequenceNumber(data);
        var dataUri = data["uri"].ToString();

        // 仕様上、重複を検出した場合は廃棄する。
        if (dataSequenceNumber <= SequenceAlreadyNumber){
            Wizard.LocalLog.AccumulateLastTraceLog("CheckStockData False  SequenceAlreadyNumber " + SequenceAlreadyNumber + "dataSequenceNumber" + dataSequenceNumber);
            return false;
        }

        // A same-number message is rejected only if some stocked entry, of any number, also has
        // its uri; e.g. stocked {5, A} and incoming {5, B} passes unless another entry has uri B.
        if (sequenceDataList.Any(d => (
             dataSequenceNumber == GetSequenceNumber(d)
        ))){
            Wizard.LocalLog.AccumulateLastTraceLog("CheckStockData False Already dataSequenceNumber" + dataSequenceNumber);
            if (sequenceDataList.Any(d => (
                d["uri"].ToString()== dataUri
           )))
            {
                Wizard.LocalLog.AccumulateLastTraceLog("CheckStockData False Already Uri" + dataUri);
                return false;
            }
        }

        // 一意かつ未受信のメッセージを発見した場合は、抽出処理を実行する。
        return true;
    }

    /// <summary>
    /// ストックした情報がUriは"OppoDisconnect"だったら、Sequenceを変更その変更したスーケンスを保管）
    /// </summary>
    public void SettingOppoDisconnectSequenceNumber(Dictionary<string, object> data)
    {
        if (data["uri"].ToString() == "OppoDisconnect")
        {
            // Overwrites the message's own number with mark plus one, e.g. mark 9 gives "10",
            // which CheckStockData then lets through.
            data[sequenceName] = (SequenceAlreadyNumber + 1).ToString();
            DisConnectIndexList.Add(SequenceAlreadyNumber + 1);
        }
    }


    /// <summary>
    /// 受け取ったメッセージと、取得済みのメッセージとシーケンス番号を比較し、
    /// 受け取ったメッセージのシーケンス番号が大きいほうでアップデート
    /// </summary>
    public void UpdateSequenceAlreadyNumber(Dictionary<string, object> data)
    {
        var dataSequenceNumber = GetSequenceNumber(data);
        // The mark only rises here; a lower or equal number leaves it unchanged. Only Recovery and
        // SetSequenceNumber can lower it.
        if (SequenceAlreadyNumber < dataSequenceNumber)
        {
            SequenceAlreadyNumber = dataSequenceNumber;
        }
    }

    /// <summary>
    /// シーケンスに組み込まれない通信かどうかを判断する
    /// </summary>
    /// <returns>シーケンスに組み込まれない通信だった場合 : true、違う場合 : false</returns>
    public bool IsNoStockData(Dictionary<string, object> data)
    {
        // ジャッジ結果はストックしない
        if (data["uri"].ToString() == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.JudgeResult] ||
            data["uri"].ToString() == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.BattleFinish])
        {
            return true;
        }

        // シーケンス番号がない場合はストックしない
        if (!data.ContainsKey(sequenceName))
        {
            return true;
        }

        // シーケンス番号0は制御系のため、ストックしない
        return GetSequenceNumber(data) == 0;
    }

    /// <summary>
    /// Sets the processed mark and empties the stock in one step; SetSequenceNumber sets the mark
    /// alone.
    /// </summary>
    public void Recovery(int sequenceAlreadyNumber)
    {
        SequenceAlreadyNumber = sequenceAlreadyNumber;
        ClearSequenceDataList();
    }

    public void SetSequenceNumber(int num)
    {
        SequenceAlreadyNumber = num;
    }
}
