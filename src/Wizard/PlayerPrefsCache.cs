/*
 * Keeps one lazily created instance that caches int and bool values read through
 * PlayerPrefsWrapper, so repeated reads skip the wrapper. Setters write through to the wrapper,
 * then update the cache. OnSoftwareReset drops the instance, so the next Instance access starts
 * with empty caches.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class PlayerPrefsCache
    {
        /// <summary>
        /// Kept apart from _intCache, so one key string can hold both a bool and an int entry.
        /// </summary>
        private Dictionary<string, bool> _boolCache = new Dictionary<string, bool>();

        private static PlayerPrefsCache _instance;

        private Dictionary<string, int> _intCache = new Dictionary<string, int>();

        public static PlayerPrefsCache Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayerPrefsCache();
                }
                return _instance;
            }
        }

        public static void OnSoftwareReset()
        {
            _instance = null;
        }

        /// <summary>
        /// Caches by id.Key alone, so ids sharing a key but differing in their int share one cached
        /// value.
        /// </summary>
        public int GetValue(KeyValuePair<string, int> id)
        {
            int value;
            if (_intCache.TryGetValue(id.Key, out value))
            {
                return value;
            }
            value = PlayerPrefsWrapper.GetValue(id);
            _intCache.Add(id.Key, value);
            return value;
        }

        public void SetValue(KeyValuePair<string, int> id, int value)
        {
            PlayerPrefsWrapper.SetValue(id, value);
            // The indexer, unlike Add, replaces an entry that is already cached.
            _intCache[id.Key] = value;
        }

        public bool GetBool(KeyValuePair<string, int> id)
        {
            bool value;
            if (_boolCache.TryGetValue(id.Key, out value))
            {
                return value;
            }
            value = PlayerPrefsWrapper.GetBool(id);
            _boolCache.Add(id.Key, value);
            return value;
        }

        public void SetBool(KeyValuePair<string, int> id, bool value)
        {
            PlayerPrefsWrapper.SetBool(id, value);
            _boolCache[id.Key] = value;
        }
    }
}
