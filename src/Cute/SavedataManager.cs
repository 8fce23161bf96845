/*
 * Reads and writes string and integer settings through PlayerPrefs, calling Save after each write
 * or delete so that changes are stored at once.
 */
using UnityEngine;

namespace Cute
{
	//! セーブデータマネージャー: keeps the game's saved settings in PlayerPrefs.
	public class SavedataManager : MonoBehaviour, IManager
	{
		public const string LANGUAGE_CHANGE = "LANGUAGE_CHANGE";

		/// <summary>
		/// A key that was never set returns defaultValue.
		/// </summary>
		public string GetString(string key, string defaultValue = "")
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}

		public int GetInt(string key, int defaultValue = 0)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}

		//! 全削除.
		public void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
	}
}
