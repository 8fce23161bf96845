/*
 * Loads a title art prefab from a bundle named after a title id, parents it under this object, and
 * plays or unloads that title's BGM. Initialize stores the id that PlayBGM, UnloadBGM and
 * RemoveSpecialTitle later build their names from, so it must run before them. A second Initialize
 * destroys the art shown before.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// A title screen art and BGM that come as a downloaded asset bundle ("title_ID"), shown in
	/// place of the default title when the server names that title id.
	/// </summary>
	public class SpecialTitleAssetBundle : MonoBehaviour
	{
		private const string BUNDLE_FORMAT = "title_{0}.unity3d";
		private const string PREFAB_FORMAT = "Title/SpecialTitle_{0}/SpecialTitle_{0}";
		private const string BGM_FORMAT = "bgm_title_{0}";

		private string _titleId;
		private GameObject _title;

		private static string BundleName(string titleId)
		{
			return string.Format(BUNDLE_FORMAT, titleId);
		}

		//! その称号のアセットがダウンロード済みか.
		public static bool IsAvailableTitleAssetBundle(string titleId)
		{
			// A bundle with no handle counts as not downloaded.
			AssetHandle handle = Toolbox.AssetManager.GetAssetHandle(BundleName(titleId), true);
			return handle != null && handle.IsDownloaded;
		}

		//! 称号の絵を読み込んで表示する.
		public void Initialize(string titleId)
		{
			_titleId = titleId;
			RemoveSpecialTitle();
			// The bundle is loaded synchronously so the prefab lookup on the next line can find
			// it. A missing prefab leaves no art shown.
			Toolbox.ResourcesManager.LoadAssetGroupSync(new System.Collections.Generic.List<string> { BundleName(titleId) });
			GameObject prefab = Toolbox.ResourcesManager.LoadObject<GameObject>(string.Format(PREFAB_FORMAT, titleId));
			if (prefab != null)
			{
				_title = NGUITools.AddChild(gameObject, prefab);
			}
		}

		public void PlayBGM()
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(string.Format(BGM_FORMAT, _titleId));
		}

		public void UnloadBGM()
		{
			GameMgr.GetIns().GetSoundMgr().UnloadBGM(string.Format(BGM_FORMAT, _titleId));
		}

		public void RemoveSpecialTitle()
		{
			if (_title != null)
			{
				Destroy(_title);
				_title = null;
			}
			// Before any Initialize the id is null, so no bundle is released.
			if (!string.IsNullOrEmpty(_titleId))
			{
				Toolbox.ResourcesManager.RemoveAsset(BundleName(_titleId));
			}
		}
	}
}
