using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
	//! リソースマネージャー: loads asset groups by path, counts their users and releases them.
	/*!
	A path names an asset bundle (GetAssetTypePath with isObjectPath false) or the object inside it
	(isObjectPath true). Loading goes through Resources, so a missing asset is the engine's blank
	placeholder. Downloads have no server of their own here: every asset counts as present once
	it has been asked for.
	 */
	public partial class ResourcesManager : MonoBehaviour, IManager
	{
		public enum AssetLoadPathType
		{
			Arena, Background, BattlePass, BattleStage, BattleTexture, Battle_SD_Evolution_Skin, Battle_SD_Skin, Bingo,
			BossRushSpecialCard, CardFrameClassIcon, CardFrameMaterialPlus, CardFrameMesh, CardFrameTextureCommon, CardMaterial,
			CardMenu, ClassChara3D, ClassCharaBase, ClassCharaButton, ClassCharaEncampment, ClassCharaEvolveLose,
			ClassCharaEvolveWin, ClassCharaFrameTexture, ClassCharaHeader, ClassCharaIconLevel, ClassCharaLose,
			ClassCharaMaterial, ClassCharaMesh, ClassCharaProfile, ClassCharaSkinThumbnail, ClassCharaSpine, ClassCharaStory,
			ClassCharaTexture, ClassCharaWideThumbnail, ClassCharaWin, Competition, Country_M, Country_S, DeckListTexture,
			DegreeMask, DegreeMaterial_M, DegreeMaterial_S, Degree_M, Degree_S, Effect2D, Effect2DMaterials, Effect3D,
			Emblem_M, Emblem_S, FlowChart, FreeCardPack, GrandPrixSpecialAtlas, HandCard, Item, LeaderVote,
			LeaderVoteThumbnail_S, Lottery, MasterEtc, MyPageBackGround, MyPageCharacter, MyPageCharacterMask, NeutralVote,
			NeutralVoteThumbnail_M, NeutralVoteThumbnail_S, OtherHeader, PracticePuzzleThumbnail, QuestAtlas, RankIcon_L,
			RankIcon_S, ShopBuildDeck, ShopBuildDeckThumbnail, ShopCardPack, ShopSkinThumbnail, ShopSleeve, SleeveTexture, SpecialCrystal,
			SpellCardHD, SpellCardMaterial, SpellCardMutation, SpellCardMutationMaterial, Stamp, StoryBackground,
			StoryChapterHeader, StoryEndingStill, StoryParam, StoryParamDiff, StorySelectWorldPanel, StorySubChapterBtnTexture,
			StoryText, UISpine, UiDownLoad, UiDownLoadInfo, UiOtherTexture, UiStory, UiStorySectionSummary, Uilang3DField,
			UilangOtherTexture, UnitCardMaterial, UnitHeader, UnitCardTextures, SpellCardTextures, ClassCharaMaterialMain,
		}

		public enum BackgroundDownloadState
		{
			None,
			Init,
			Downloading,
			Stopping,
			Finished,
		}

		public enum StopResult
		{
			Finished,
			WillStop,
			NotRunning,
		}

		//! 標準のスリーブID (used when the asked one is not present).
		public const long DEFAULT_SLEEVE_ID = 3000011;

		public List<string> CardListAssetPathList = new List<string>();
		public List<string> BattleListAssetPathList = new List<string>();
		public List<string> Card2DAssetPathList = new List<string>();

		public BackgroundDownloadState BgDownloadState = BackgroundDownloadState.None;

		//! 保存先 (set by BootSystem): downloaded assets are saved through it.
		public AssetManager AssetManager { get; set; }

		private readonly Dictionary<string, int> _loadCount = new Dictionary<string, int>();
		private readonly Dictionary<string, UnityEngine.Object> _cache = new Dictionary<string, UnityEngine.Object>();
		private readonly HashSet<string> _temporaryAssets = new HashSet<string>();
		private int _loadingMax;
		private int _loadingCompleted;
		private long _downloadMaxSize;
		private long _downloadCompletedSize;
		private bool _isDownloading;
		private bool _stopRequested;

		//! 種別と名前からパスを作る.
		/// <summary>
		/// The path of a named asset of a kind; isRemove registers it as temporary, so it is
		/// released with the other temporary assets.
		/// </summary>
		public string GetAssetTypePath(string name, AssetLoadPathType type, bool isObjectPath = false, bool isRemove = false)
		{
			string path = GetTypeFolder(type) + "/" + name;
			path = isObjectPath ? path : path.ToLowerInvariant();
			if (isRemove)
			{
				RegistTemporaryAsset(path);
			}
			return path;
		}

		// The scenario's param and text files lie where the scenario player's handles read them.
		private static string GetTypeFolder(AssetLoadPathType type)
		{
			switch (type)
			{
				case AssetLoadPathType.StoryParam: return "Story/Param";
				case AssetLoadPathType.StoryParamDiff: return "Storylang/ParamDiff";
				case AssetLoadPathType.StoryText: return "Storylang/Text";
			}
			return type.ToString().ToLowerInvariant();
		}

		private static string Key(string path)
		{
			return string.IsNullOrEmpty(path) ? "" : path.ToLowerInvariant();
		}

		public bool IsLoadedAssetBundle(string path)
		{
			int count;
			return _loadCount.TryGetValue(Key(path), out count) && count > 0;
		}

		//! 読み込み済みで、中身も取り出せるか.
		public bool IsLoadedAssetBundleAndObjectArrayExist(string path)
		{
			return IsLoadedAssetBundle(path);
		}

		private void AddLoad(string path)
		{
			string key = Key(path);
			int count;
			_loadCount.TryGetValue(key, out count);
			_loadCount[key] = count + 1;
			_loadingCompleted++;
		}

		//! 同期読み込み (as a coroutine that ends at once).
		public IEnumerator LoadAssetAsync(string path, Action onFinish = null)
		{
			_loadingMax++;
			yield return null;
			AddLoad(path);
			onFinish.Call();
		}

		//! loadingDialog shows the centre loading mark until the group is in; unloadUnusedAssetFlag first frees the assets nothing holds.
		public IEnumerator LoadAssetGroupAsync(List<string> paths, Action onFinish = null, bool isWarning = true, bool isTemporary = false, bool loadingDialog = false, bool unloadUnusedAssetFlag = false)
		{
			if (unloadUnusedAssetFlag)
			{
				yield return Resources.UnloadUnusedAssets();
			}
			UIManager ui = loadingDialog ? UIManager.GetInstance() : null;
			if (ui != null)
			{
				ui.createInSceneCenterLoading(true, false, true);
			}
			_loadingMax += paths.Count;
			yield return null;
			foreach (string path in paths)
			{
				AddLoad(path);
				if (isTemporary)
				{
					RegistTemporaryAsset(path);
				}
			}
			if (ui != null)
			{
				ui.closeInSceneCenterLoading(true);
			}
			onFinish.Call();
		}

		public IEnumerator LoadAssetGroup(List<string> paths, Action onFinish = null, bool isWarning = true, bool isTemporary = false)
		{
			return LoadAssetGroupAsync(paths, onFinish, isWarning, isTemporary);
		}

		/// <summary>
		/// Loads the group at once, when called; the coroutine it returns calls onFinish on the
		/// next frame, as an engine load completes, so it may be waited on or started like the
		/// other loads.
		/// </summary>
		public IEnumerator LoadAssetGroupSync(List<string> paths, Action onFinish = null, bool isWarning = true)
		{
			_loadingMax += paths.Count;
			foreach (string path in paths)
			{
				AddLoad(path);
			}
			return FinishLoad(onFinish);
		}

		private IEnumerator FinishLoad(Action onFinish)
		{
			yield return null;
			onFinish.Call();
		}

		public Coroutine StartCoroutine_LoadAssetGroupSync(List<string> paths, Action onFinish = null, bool isWarning = true)
		{
			LoadAssetGroupSync(paths, null, isWarning);
			return StartCoroutine(CallNextFrame(onFinish));
		}

		public Coroutine StartCoroutine_LoadAssetGroupAsync(List<string> paths, Action onFinish = null, bool isWarning = true)
		{
			return StartCoroutine(LoadAssetGroupAsync(paths, onFinish, isWarning));
		}

		private IEnumerator CallNextFrame(Action action)
		{
			yield return null;
			action.Call();
		}

		//! 読み込み済みのオブジェクトを取り出す (a blank placeholder when the project has none).
		/// <summary>
		/// The asset at path (cached). isCheckAssetOnly asks only whether it is there: no warning
		/// and no copy; isThrownException makes a missing asset an error for the caller.
		/// </summary>
		public UnityEngine.Object LoadObject(string path, bool isWarning = true, bool isInstantiate = false, bool isCheckAssetOnly = false, bool isThrownException = false, bool cache = true)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			UnityEngine.Object obj;
			if (!_cache.TryGetValue(path, out obj) || obj == null)
			{
				obj = Resources.Load(path);
				if (cache)
				{
					_cache[path] = obj;
				}
			}
			return Finish(path, obj, isWarning, isInstantiate, isCheckAssetOnly, isThrownException);
		}

		private static T Finish<T>(string path, T obj, bool isWarning, bool isInstantiate, bool isCheckAssetOnly, bool isThrownException) where T : UnityEngine.Object
		{
			if (obj == null && isThrownException)
			{
				throw new System.IO.FileNotFoundException("ResourcesManager.LoadObject: not found " + path, path);
			}
			if (isCheckAssetOnly)
			{
				return obj;
			}
			if (obj == null && isWarning)
			{
				Debug.LogWarning("ResourcesManager.LoadObject: not found " + path);
			}
			return isInstantiate && obj != null ? UnityEngine.Object.Instantiate(obj) : obj;
		}

		public T LoadObject<T>(string path, bool isWarning = true, bool isInstantiate = false, bool isCheckAssetOnly = false, bool isThrownException = false) where T : UnityEngine.Object
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			T obj = LoadObject(path, false) as T;
			if (obj == null)
			{
				obj = Resources.Load<T>(path);
				_cache[path] = obj;
			}
			return Finish(path, obj, isWarning, isInstantiate, isCheckAssetOnly, isThrownException);
		}

		//! 参照を外す; the asset is dropped when no one uses it.
		public void RemoveAsset(string path)
		{
			string key = Key(path);
			int count;
			if (!_loadCount.TryGetValue(key, out count))
			{
				return;
			}
			if (count <= 1)
			{
				_loadCount.Remove(key);
				_cache.Remove(path);
			}
			else
			{
				_loadCount[key] = count - 1;
			}
		}

		public void RemoveAssetGroup(List<string> paths)
		{
			if (paths == null)
			{
				return;
			}
			foreach (string path in paths)
			{
				RemoveAsset(path);
			}
		}

		public void RegistTemporaryAsset(string path)
		{
			_temporaryAssets.Add(Key(path));
		}

		public void ClearLoadCount()
		{
			_loadingMax = 0;
			_loadingCompleted = 0;
		}

		public int GetLoadingMax()
		{
			return _loadingMax;
		}

		public int GetLoadingCompleted()
		{
			return _loadingCompleted;
		}

		public long GetDownloadMaxSize()
		{
			return _downloadMaxSize;
		}

		public long GetDownloadCompletedSize()
		{
			return _downloadCompletedSize;
		}

		//! スリーブIDが存在すればそのまま、無ければ標準のもの.
		public long GetExistingSleeveId(long sleeveId)
		{
			return sleeveId > 0 ? sleeveId : DEFAULT_SLEEVE_ID;
		}

		//! ダウンロード: each asset is saved once through the AssetManager; progress moves by one per asset.
		public IEnumerator DownloadAssetGroup(List<string> names, Action onFinish = null, bool isShowProgress = true, bool isBackground = false)
		{
			_isDownloading = true;
			_stopRequested = false;
			_downloadMaxSize = names == null ? 0 : names.Count;
			_downloadCompletedSize = 0;
			if (names != null)
			{
				foreach (string name in names)
				{
					if (_stopRequested)
					{
						break;
					}
					if (AssetManager != null)
					{
						AssetManager.CacheAsset(name, null);
					}
					_downloadCompletedSize++;
					yield return null;
				}
			}
			_isDownloading = false;
			if (!_stopRequested)
			{
				onFinish.Call();
			}
		}

		public IEnumerator DownloadAssetGroupBackground(List<string> names, Action onFinish = null, bool isShowProgress = false, bool isRetry = true)
		{
			BgDownloadState = BackgroundDownloadState.Downloading;
			yield return DownloadAssetGroup(names, null, isShowProgress, true);
			// A stopped download that may retry waits in Init for the next start.
			BgDownloadState = _stopRequested ? (isRetry ? BackgroundDownloadState.Init : BackgroundDownloadState.None) : BackgroundDownloadState.Finished;
			if (!_stopRequested)
			{
				onFinish.Call();
			}
		}

		public bool CanStartBgDownload()
		{
			return !_isDownloading && (BgDownloadState == BackgroundDownloadState.None || BgDownloadState == BackgroundDownloadState.Init);
		}

		public StopResult Stop()
		{
			if (!_isDownloading)
			{
				return StopResult.Finished;
			}
			_stopRequested = true;
			return StopResult.WillStop;
		}

		public void RequestDownloadStopForMovie()
		{
			Stop();
		}

		public void RequestDownloadStopForMainDownload()
		{
			Stop();
		}
	}
}
