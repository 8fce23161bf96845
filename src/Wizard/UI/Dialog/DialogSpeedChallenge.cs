/*
 * Shows a label and a downloadable texture in a speed challenge dialog. The texture appears once
 * its async load finishes.
 */
namespace Wizard.UI.Dialog {
	using Cute;
	using UnityEngine;

	public class DialogSpeedChallenge : MonoBehaviour {
		[SerializeField] private UILabel _label;
		[SerializeField] private UITexture _texture;
	
		public void SetText(string text) {
			_label.text = text;
		}

		public void SetTexture(string name) {
			// The same name is resolved twice. The path built with false is used to load, and the
			// one built with true is used to fetch the loaded object.
			string loadPath		= Cute.Toolbox.ResourcesManager.GetAssetTypePath(name, Cute.ResourcesManager.AssetLoadPathType.UiDownLoad, false);
			string assetPath	= Cute.Toolbox.ResourcesManager.GetAssetTypePath(name, Cute.ResourcesManager.AssetLoadPathType.UiDownLoad, true);
			
			//	テクスチャのロード完了時、画面に反映
			StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(
				loadPath, 
				() => { _texture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(assetPath) as Texture; }
				));
		}
	}
}
