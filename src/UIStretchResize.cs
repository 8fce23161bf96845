/*
 * Once a UIStretch and its camera exist, scales relativeSize by the camera's orthographicSize,
 * enables the stretch, then disables itself.
 */
using UnityEngine;

/// <summary>
/// UIStretch.CamStretchの肩代わりをするクラス 
/// </summary>
public class UIStretchResize : MonoBehaviour {
	void Update() {
		UIStretch stretch = GetComponent<UIStretch>();
		
		if(stretch && stretch.uiCamera) {
			stretch.relativeSize = stretch.relativeSize * stretch.uiCamera.orthographicSize;
			stretch.enabled = true;
			this.enabled  = false;	//Updateで何度もかかるのを防ぐため、これより後の処理を止める
		}
	}
}
