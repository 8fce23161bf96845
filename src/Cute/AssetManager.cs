/*
 * Keeps one AssetHandle per asset name, filled from the manifest by InitializeManifest or added on
 * demand by GetAssetHandle, and derives download lists and sizes from each handle's saved flag.
 * Saving writes a marker file for the asset and records its manifest size in a table persisted to
 * assethash.csv; the delete methods undo the flag and the table entry. A separate set tracks which
 * names are loaded, apart from saved state. Awake makes the save folder and reads the hash list
 * before any other call uses _savePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Cute
{
	//! アセットマネージャー: the asset manifest, the saved asset files and their hashes.
	/*!
	The manifest is read from "manifest.csv" in the save folder (lines: name,size[,smallSize[,category]]);
	an asset counts as saved when its file exists in the save folder. Without a manifest there is
	nothing to download.
	 */
	public class AssetManager : MonoBehaviour, IManager
	{
		private const string MANIFEST_FILE = "manifest.csv";
		private const string HASH_FILE = "assethash.csv";
		private const string TEMPORARY_VOICE_PREFIX = "v/t/";
		private const string TUTORIAL_CATEGORY = "tutorial";

		/// <summary>
		/// Keyed by the asset name as given; the file on disk uses the same name with slashes
		/// turned into underscores.
		/// </summary>
		private readonly Dictionary<string, AssetHandle> _handles = new Dictionary<string, AssetHandle>();
		private readonly Dictionary<string, string> _hashes = new Dictionary<string, string>();
		private readonly HashSet<string> _noUnloadGroups = new HashSet<string>();
		private readonly HashSet<string> _loaded = new HashSet<string>();
		private string[] _categoryList = new string[0];
		private string _savePath;
		private string _packagePath;
		private bool _isManifestLoaded;
		private bool _isDownloadAsBg;
		private int _loadCount;

		//! リソースDBが壊れているか (the hash list could not be read).
		public bool IsResourceDataBaseError { get; private set; }

		void Awake()
		{
			createSavePath();
			createPackagePath();
		}

		public void createSavePath()
		{
			_savePath = Path.Combine(Application.persistentDataPath, "a");
			Directory.CreateDirectory(_savePath);
			LoadHashes();
		}

		public void createPackagePath()
		{
			_packagePath = Path.Combine(Application.streamingAssetsPath, "a");
		}

		public void SetCategoryList(string[] categories)
		{
			_categoryList = categories ?? new string[0];
		}

		public void AddNoUnloadAssetGroupName(string groupName)
		{
			_noUnloadGroups.Add(groupName);
		}

		public void SetDownloadAsBg(bool isBackground)
		{
			_isDownloadAsBg = isBackground;
		}

		public void ResetLoadCount()
		{
			_loadCount = 0;
		}

		private string FilePath(string name)
		{
			// Flattens the name into one file in the save folder, e.g. "v/t/abc" becomes
			// "v_t_abc".
			return Path.Combine(_savePath, name.Replace('/', '_'));
		}

		private void LoadHashes()
		{
			_hashes.Clear();
			IsResourceDataBaseError = false;
			string path = Path.Combine(_savePath, HASH_FILE);
			if (!File.Exists(path))
			{
				return;
			}
			try
			{
				foreach (string line in File.ReadAllLines(path))
				{
					// Only the first two columns are used; a shorter line is skipped and a
					// repeated name keeps its last value.
					string[] cols = line.Split(',');
					if (cols.Length >= 2)
					{
						_hashes[cols[0]] = cols[1];
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError("AssetManager: broken hash list " + e.Message);
				IsResourceDataBaseError = true;
			}
		}

		private void SaveHashes()
		{
			File.WriteAllLines(Path.Combine(_savePath, HASH_FILE), _hashes.Select(x => x.Key + "," + x.Value).ToArray());
		}

		//! マニフェスト読み込み; onFinish runs once the handles are known.
		public IEnumerator InitializeManifest(Action onFinish, bool isTutorial = false)
		{
			// The manifest is read once per manager; later calls go straight to the callback even
			// if the file has changed.
			if (!_isManifestLoaded)
			{
				string path = Path.Combine(_savePath, MANIFEST_FILE);
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						string[] cols = line.Split(',');
						// Blank or one-column lines are skipped; a non-numeric size makes
						// long.Parse throw and ends the coroutine.
						if (cols.Length < 2 || string.IsNullOrEmpty(cols[0]))
						{
							continue;
						}
						AssetHandle handle = new AssetHandle(cols[0], long.Parse(cols[1]));
						if (cols.Length > 2)
						{
							handle.smallDataSize = long.Parse(cols[2]);
						}
						if (cols.Length > 3)
						{
							handle.Category = cols[3];
						}
						handle.IsDownloaded = File.Exists(FilePath(handle.AssetName));
						_handles[handle.AssetName] = handle;
					}
				}
				_isManifestLoaded = true;
			}
			yield return null;
			onFinish.Call();
		}

		public AssetHandle GetAssetHandle(string name, bool isQuiet = false)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			AssetHandle handle;
			// An unknown name gets a zero-size handle already marked saved, so it never enters a
			// download list; the warning shows only after the manifest is loaded, without isQuiet,
			// and only on the first lookup.
			if (!_handles.TryGetValue(name, out handle))
			{
				if (!isQuiet && _isManifestLoaded)
				{
					Debug.LogWarning("AssetManager: not in the manifest " + name);
				}
				handle = new AssetHandle(name, 0);
				handle.IsDownloaded = true;
				_handles[name] = handle;
			}
			return handle;
		}

		private List<string> GetMissingList(bool isNormalResource, Func<AssetHandle, bool> filter)
		{
			return _handles.Values.Where(x => filter(x) && x.isReDownloadAsset(isNormalResource)).Select(x => x.AssetName).ToList();
		}

		public List<string> GetTutorialDownloadList(bool isNormalResource)
		{
			return GetMissingList(isNormalResource, x => x.Category == TUTORIAL_CATEGORY);
		}

		//! 未取得アセット一覧 (normal list, small list).
		public IEnumerator PreDownloadListCoroutine(Action<List<string>, List<string>> onFinish)
		{
			yield return null;
			onFinish.Call(GetMissingList(true, x => true), GetMissingList(false, x => true));
		}

		//! 未取得アセット一覧とその容量 (normal list, small list, normal size, small size).
		public IEnumerator PreDownloadListCoroutine(Action<List<string>, List<string>, float, float> onFinish, bool isTutorial)
		{
			yield return null;
			List<string> normal = GetMissingList(true, x => !isTutorial || x.Category == TUTORIAL_CATEGORY);
			List<string> small = GetMissingList(false, x => !isTutorial || x.Category == TUTORIAL_CATEGORY);
			// Sizes are summed per quality; GetSize falls back to the manifest size, e.g.
			// smallDataSize 0 and manifestDataSize 500 adds 500 to the small total.
			onFinish.Call(normal, small, normal.Sum(x => (float)_handles[x].GetSize(true)), small.Sum(x => (float)_handles[x].GetSize(false)));
		}

		//! ダウンロード容量 (bytes) for the chosen quality.
		public long GetDownloadSize(bool isNormalResource)
		{
			return _handles.Values.Where(x => x.isReDownloadAsset(isNormalResource)).Sum(x => x.GetSize(isNormalResource));
		}

		//! 全部そろえた時の容量 (bytes).
		public float GetTotalStrageUseSize(bool isSmallResource)
		{
			return _handles.Values.Sum(x => (float)x.GetSize(!isSmallResource));
		}

		//! 容量を単位付きの文字列にする (bytes in).
		public static string GetSuffixByDigit(float size)
		{
			string[] units = { "B", "KB", "MB", "GB" };
			int unit = 0;
			// Divides by 1024 until below 1024 or at GB: 1536 becomes 1.5 and prints 1.5KB, while
			// 900 stays 900B with no decimal.
			while (size >= 1024f && unit < units.Length - 1)
			{
				size /= 1024f;
				unit++;
			}
			return unit == 0 ? string.Format("{0}{1}", (long)size, units[unit]) : string.Format("{0:0.0}{1}", size, units[unit]);
		}

		//! アセットを保存領域に置く (the download marks it saved).
		public void CacheAsset(string name, Action onFinish)
		{
			AssetHandle handle = GetAssetHandle(name, true);
			_loaded.Add(name);
			_loadCount++;
			// The handle is null only for an empty name; that name still counts as loaded, but
			// nothing is saved.
			if (handle != null && !handle.IsDownloaded)
			{
				MarkSaved(handle);
			}
			onFinish.Call();
		}

		//! マニフェスト読み込み前のキャッシュ: only what is already in the save folder or the package.
		public void CachePersistantAssetBeforeManifestLoad(string name, Action onFinish)
		{
			// Looks for the flattened name in the save folder but the raw name in the package
			// folder; if neither exists nothing is recorded, though onFinish still runs.
			if (File.Exists(FilePath(name)) || File.Exists(Path.Combine(_packagePath, name)))
			{
				GetAssetHandle(name, true);
				_loaded.Add(name);
			}
			onFinish.Call();
		}

		private void MarkSaved(AssetHandle handle)
		{
			// The file holds only the asset name; its presence is what InitializeManifest and
			// CheckSavedDataAccuracy go by.
			File.WriteAllText(FilePath(handle.AssetName), handle.AssetName);
			handle.IsDownloaded = true;
			_hashes[handle.AssetName] = handle.manifestDataSize.ToString();
			SaveHashes();
		}

		public void UnloadAsset(string name)
		{
			_loaded.Remove(name);
		}

		public bool IsTemporaryVoice(string name)
		{
			// Matches names starting with "v/t/" or "t/", or containing "/t/" anywhere.
			return !string.IsNullOrEmpty(name) && (name.StartsWith(TEMPORARY_VOICE_PREFIX) || name.StartsWith("t/") || name.Contains("/t/"));
		}

		public void ClearTemporaryVoiceFile()
		{
			foreach (AssetHandle handle in _handles.Values.Where(x => IsTemporaryVoice(x.AssetName)).ToList())
			{
				DeleteFile(handle);
			}
		}

		private void DeleteFile(AssetHandle handle)
		{
			string path = FilePath(handle.AssetName);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			handle.IsDownloaded = false;
			_hashes.Remove(handle.AssetName);
		}

		//! 保存データの整合性: each named asset that was saved must still have its file and hash.
		public bool CheckSavedDataAccuracy(List<string> names)
		{
			foreach (string name in names)
			{
				string hash;
				// A name with no recorded hash passes; the first recorded name whose file is gone
				// makes the check fail.
				if (_hashes.TryGetValue(name, out hash) && !File.Exists(FilePath(name)))
				{
					return false;
				}
			}
			return true;
		}

		public void DeleteUnity3dAssetHash(List<string> names)
		{
			foreach (string name in names)
			{
				// Files stay on disk; only the hash and the saved flag are cleared, and names
				// absent from either table are ignored.
				_hashes.Remove(name);
				AssetHandle handle;
				if (_handles.TryGetValue(name, out handle))
				{
					handle.IsDownloaded = false;
				}
			}
			SaveHashes();
		}

		//! 全アセットファイル削除: every saved asset file goes (the manifest stays).
		public void ClearAllAssetFile()
		{
			foreach (string path in Directory.GetFiles(_savePath))
			{
				// Everything in the save folder but the manifest is removed, including
				// assethash.csv, which SaveHashes then rewrites empty.
				if (Path.GetFileName(path) != MANIFEST_FILE)
				{
					File.Delete(path);
				}
			}
			foreach (AssetHandle handle in _handles.Values)
			{
				handle.IsDownloaded = false;
			}
			_hashes.Clear();
			SaveHashes();
		}

		//! 読み込み済みアセットバンドルのキャッシュを捨てる (groups marked no-unload stay).
		public void ClearAssetCacheAssetBundle()
		{
			// A loaded name stays only when it starts with a registered no-unload prefix; with
			// none registered, every name is dropped.
			_loaded.RemoveWhere(x => !_noUnloadGroups.Any(g => x.StartsWith(g)));
			Caching.ClearCache();
		}
	}
}
