/*
 * Keeps a list of message dictionaries and reads each one's sequence number from a configurable
 * key, shared by the send and receive managers. Messages are appended in arrival order, so list
 * position is not number order, and the subclasses scan by number instead. Add, Insert and Remove
 * lock the list itself, while reads and Clear here do not.
 */
using System.Collections.Generic;
using UnityEngine;

//=============================================================================
//
// 送受信で使用する、共通部分をまとめたクラス
//
//=============================================================================
public class StockSequenceMgr
{
    /// <summary>
    /// シーケンス番号と、URIのセットを持つクラス
    /// </summary>
    public class StringSequenceData
    {
        /// <summary>
        /// Holds the number exactly as stored, as text, without parsing.
        /// </summary>
        public string SequenceNum { get; private set; }
        public string SequenceUri { get; private set; }

        public StringSequenceData(string num, string uri)
        {
            SequenceNum = num;
            SequenceUri = uri;
        }
    }

    protected List<Dictionary<string, object>> sequenceDataList = new List<Dictionary<string, object>>();     //!< シーケンス番号順に保存された、メッセージのリスト
    protected string sequenceName = "";                         //!< メッセージデータの連番に対応する、キーの文字列

    public StockSequenceMgr(string name)
    {
        sequenceName = name;
    }

    /// <summary>
    /// ストックしているメッセージを取得する
    /// </summary>
    /// <returns>ストックしているメッセージ</returns>
    public List<Dictionary<string, object>> GetStockDataList()
    {
        return sequenceDataList;
    }

    /// <summary>
    /// 指定したメッセージデータを削除する
    /// (通信のストックから番号を除く際に実行)
    /// </summary>
    /// <param name="data">除外するメッセージデータ</param>
    public void RemoveSelectData(Dictionary<string, object> data)
    {
        if (data != null)
        {
            lock (sequenceDataList)
            {
                // Dictionary does not override Equals, so this removes the first entry that is the
                // same instance, not one with equal contents.
                sequenceDataList.Remove(data);
            }
        }
    }

    /// <summary>
    /// 通信情報がキューに入っているかどうか
    /// </summary>
    /// <returns>キューが空ならtrue、そうでなければfalse</returns>
    public bool IsEmpty()
    {
        return sequenceDataList.Count == 0;
    }

	/// <summary>
	/// 通信情報をキューに入れる
	/// </summary>
	public virtual void StockData(Dictionary<string, object> data)
    {
        lock (sequenceDataList)
        {
            sequenceDataList.Add(data);
        }
    }

    /// <summary>
    /// 与えられたシーケンス番号(int型)を返す
    /// </summary>
    /// <returns>シーケンス番号(int型)</returns>
    public int GetSequenceNumber(Dictionary<string, object> data)
    {
        if (data.ContainsKey(sequenceName))
        {
            // Any value whose text is an integer works, e.g. int 3 or "3"; other text makes
            // int.Parse throw FormatException. A missing key yields 0.
            return int.Parse(data[sequenceName].ToString());
        }
        return 0;
    }

    /// <summary>
    /// キューの初期化
    /// </summary>
    public void ClearSequenceDataList()
    {
        sequenceDataList.Clear();
    }

    /// <summary>
    /// 情報キューの要素数を返す
    /// </summary>
    /// <returns>情報キューの要素数</returns>
    public int GetSequenceDataCount()
    {
        return sequenceDataList?.Count ?? 0;
    }

    /// <summary>
    /// Lists number and uri as text for each stocked message that has the sequence key, skipping
    /// those without it; each listed entry needs a "uri".
    /// </summary>
    public List<StringSequenceData> GetAllSequenceNum()
    {
        var retList = new List<StringSequenceData>();

        for (var i = 0; i < sequenceDataList.Count; i++)
        {
            if (sequenceDataList[i].ContainsKey(sequenceName))
            {
                retList.Add(new StringSequenceData(sequenceDataList[i][sequenceName].ToString(),sequenceDataList[i]["uri"].ToString()));
            }
        }

        return retList;
    }

    public bool IsIncludedSequenceName(Dictionary<string, object> receivedMessage)
    {
        return receivedMessage.ContainsKey(sequenceName);
    }

    public bool IsIncludedUri(string uri)
    {
        // True if any stocked message has this uri; every entry needs a "uri" key.
        return sequenceDataList.Exists((x) =>
           x["uri"].ToString() == uri
           );
    }
}
