/*
 * On click, reads the URL under the last UI camera hit point in the assigned label and opens it
 * through the web view helper when one is found.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// URL を含んだラベルをクリックすることで、外部のアプリケーションを呼ぶ
/// </summary>
public class OpenURLOnClick : MonoBehaviour {
	public UILabel ClickedUrlLabel { private get; set; }

	private void OnClick() {
		string url = ClickedUrlLabel.GetUrlAtPosition(UICamera.lastHit.point);
		if (!string.IsNullOrEmpty(url)) {
			UIManager.GetInstance ().WebViewHelper.OpenUrl (url);
		}
	}
}
