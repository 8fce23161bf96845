/*
 * Loads a fixed table of assets through per-type loader coroutines and records every resource name
 * they produce, so the whole set can be released with one call. The constructor builds the asset
 * info table and a matching table of loaders. LoadAllCoroutine chooses each loader by casting the
 * entry's AssetType to an index. Loaders append to the shared _loadedAssets list, which UnloadAll
 * passes to RemoveAssetGroup and then clears. IsLoaded turns repeat loads into no-ops until
 * UnloadAll runs.
 */
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard.QuestSpecialResult {
	//アセットを管理するクラス
	public class QuestAssetManager {
		//アセットの種類
		#region Enum
		private enum AssetType {
			/// <summary>
			/// These values double as indexes into _loadCoroutineTable, so their order (Effect 0,
			/// Se 1, Other 2) must match CreateLoadCoroutineTable.
			/// </summary>
			Effect = 0,	//エフェクト
			Se,			//SE
			Other,		//その他
			Max,		//最大数
		}

		public enum AssetId {
			Max = 0,
		}
		#endregion

		//アセットの情報
		#region Class
		private class AssetInfo {
			public AssetType AssetType { get; }
			public Cute.ResourcesManager.AssetLoadPathType? LoadPathType { get; }  // nullの場合は、パスは空文字になる
			public string AssetName { get; }
			public string LoadPath { get; }  // 読み込み用のパス
			public string FetchPath { get; }  // 取得用のパス

			public AssetInfo(AssetType assetType, Cute.ResourcesManager.AssetLoadPathType? loadPathType, string assetName) {
				AssetType = assetType;
				LoadPathType = loadPathType;
				AssetName = assetName;
				// Both paths come from GetAssetTypePath and differ only by its trailing true
				// argument; with no load path type both stay empty.
				LoadPath = loadPathType.HasValue ? ResourcesManager.GetAssetTypePath(assetName, loadPathType.Value) : string.Empty;
				FetchPath = loadPathType.HasValue ? ResourcesManager.GetAssetTypePath(assetName, loadPathType.Value, true) : string.Empty;
			}
		}
		#endregion

		//メンバ変数
		#region Field
		private readonly AssetInfo[] _assetInfoTable;
		/// <summary>
		/// Each loader gets the asset's info and the shared list it appends loaded names to.
		/// </summary>
		private readonly System.Func<AssetInfo, List<string>, System.Collections.IEnumerator>[] _loadCoroutineTable;
		#endregion

		//プロパティ
		#region Prop
		public bool IsLoaded { get; private set; } = false;
		#endregion

		//メンバ変数
		#region Field
		private readonly List<string> _loadedAssets = new List<string>();
		#endregion

		#region Public
		//コンストラクタ
		public QuestAssetManager() {
			_assetInfoTable = CreateAssetInfoTable();
			_loadCoroutineTable = CreateLoadCoroutineTable();
		}

		//アセット情報テーブルを作成
		private AssetInfo[] CreateAssetInfoTable() {
			return new AssetInfo[] {
			};
		}

		//読み込み用コルーチンのテーブルを作成
		private System.Func<AssetInfo, List<string>, System.Collections.IEnumerator>[] CreateLoadCoroutineTable() {
			// Adding an AssetType means inserting its loader at the same position here.
			return new System.Func<AssetInfo, List<string>, System.Collections.IEnumerator>[] {
				LoadEffectCoroutine,
				LoadSeCoroutine,
				LoadOtherAssetCoroutine
			};
		}

		//全て読み込む
		public System.Collections.IEnumerator LoadAllCoroutine() {
			// IsLoaded is set only after the loop below finishes.
			if (IsLoaded) yield break;

			foreach (var info in _assetInfoTable) {
				// Yielding the nested enumerator lets each loader finish before the next starts,
				// so entries load one at a time.
				yield return _loadCoroutineTable[(int)info.AssetType](info, _loadedAssets);
			}

			IsLoaded = true;
		}

		//エフェクト用コルーチン
		private System.Collections.IEnumerator LoadEffectCoroutine(AssetInfo info, List<string> loadedAssets) {
			var assets = new List<string> { info.LoadPath };
			yield return ResourcesManager.LoadAssetGroupSync(assets, null, true);
			loadedAssets.AddRange(assets);

			yield return LoadEffectShaderCoroutine(info, loadedAssets);
		}

		//エフェクトシェーダ読み込み用コルーチン
		private System.Collections.IEnumerator LoadEffectShaderCoroutine(AssetInfo info, List<string> loadedAssets) {
			bool isLoading = true;

			// The prefab is fetched by FetchPath, not LoadPath.
			var prefab = ResourcesManager.LoadObject<GameObject>(info.FetchPath, true, false);
			// エフェクト正常稼働のためにSetShaderしてから使用するようにしてください。
			var assets = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(prefab, () => { isLoading = false; });

			// Polls once per frame until the SetUIParticleShader callback clears the flag, then
			// records the names it returned.
			while (isLoading) {
				yield return null;
			}
			loadedAssets.AddRange(assets);
		}

		//SE用コルーチン
		private System.Collections.IEnumerator LoadSeCoroutine(AssetInfo info, List<string> loadedAssets) {
			bool isLoading = true;

			// The returned name is recorded only after the load callback fires.
			string asset = GameMgr.GetIns().GetSoundMgr().LoadSe(info.AssetName, () => { isLoading = false; });
			while (isLoading) {
				yield return null;
			}
			loadedAssets.Add(asset);
		}

		//その他アセット用コルーチン
		private System.Collections.IEnumerator LoadOtherAssetCoroutine(AssetInfo info, List<string> loadedAssets) {
			var assets = new List<string> { info.LoadPath };
			yield return ResourcesManager.LoadAssetGroupSync(assets, null, true);
			loadedAssets.AddRange(assets);
		}

		//全て解放
		public void UnloadAll() {
			if (IsLoaded) {
				// Clearing the list and resetting IsLoaded lets LoadAllCoroutine run again.
				ResourcesManager.RemoveAssetGroup(_loadedAssets);
				_loadedAssets.Clear();
				IsLoaded = false;
			}
		}

		//対応するアセット情報を取得
		private AssetInfo GetAssetInfo(AssetId id) {
			// The AssetId value is the table index, so AssetId order must follow
			// CreateAssetInfoTable entries.
			return _assetInfoTable[(int)id];
		}

		//アセット名を取得
		public string GetAssetName(AssetId id) {
			return GetAssetInfo(id).AssetName;
		}

		//取得用のパスを取得
		public string GetFetchPath(AssetId id) {
			return GetAssetInfo(id).FetchPath;
		}
		#endregion
	}
}
