/*
 * Carries the scene being left, the target scene, its start state and an asset-keeping flag.
 */
using UnityEngine;
namespace Cute
{
	// シーケンス移行で必要パラメーター
	public class SceneChangeParameter
	{
		public SceneType BeforeScene { get; set; }
		public SceneType NextScene { get; set; }
		public string NextState { get; set; }
		public bool KeepAssets { get; set; }
	}
}
