/*
 * Holds a Unity-serialized list of key/value entries and exposes it as a dictionary that is built
 * lazily on first request. GetTable converts the list once and caches the result, so later changes
 * to the list are not reflected in the returned dictionary. KeyAndValue is the entry type, and its
 * public Key and Value fields are what gets serialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Serialize
{
    [Serializable]
    public class TableBase<TKey, TValue, Type> where Type : KeyAndValue<TKey, TValue>
    {
        [SerializeField]
        private List<Type> list;

        private Dictionary<TKey, TValue> table;

        /// <summary>
        /// テーブルを取得する
        /// </summary>
        /// <returns></returns>
        public Dictionary<TKey, TValue> GetTable()
        {
            if (table == null)
            {
                table = ConvertListToDictionary(list);
            }
            return table;
        }


        /// <summary>
        /// シリアライズされたリストを取得する
        /// </summary>
        /// <returns></returns>
        public List<Type> GetList()
        {
            return list;
        }

        /// <summary>
        /// Listをテーブルに変換する
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        static Dictionary<TKey, TValue> ConvertListToDictionary(List<Type> list)
        {
            Dictionary<TKey, TValue> table = new Dictionary<TKey, TValue>();
            // Dictionary.Add throws ArgumentException when two entries share a key, so the
            // serialized list must hold unique keys; a null list makes the foreach throw.
            foreach (KeyAndValue<TKey, TValue> kv in list)
            {
                table.Add(kv.Key, kv.Value);
            }
            return table;
        }

    }

    /// <summary>
    /// Keyと値のペア
    /// Jsonに変更するために必要
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    [Serializable]
    public class KeyAndValue<TKey, TValue>  
    {
        public TKey Key;
        public TValue Value;

        public KeyAndValue(TKey key, TValue value)
        {
            this.Key = key;
            this.Value = value;
        }

        public KeyAndValue(KeyValuePair<TKey, TValue> pair)
        {
            this.Key = pair.Key;
            this.Value = pair.Value;
        }
    }
}
