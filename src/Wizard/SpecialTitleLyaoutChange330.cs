/*
 * Enlarges the title logo and spreads out the centred objects when the screen is narrower than
 * 16:9, and restores them on wider screens. Start records the logo's size and each child's local
 * position, then subscribes to resize events and applies the layout once. ScreenSizeChanged scales
 * the logo and those positions from the recorded values, not from the current ones, so repeated
 * resizes do not compound.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;

namespace Wizard {
	/// <summary>
	/// タイトル画面での特殊レイアウト
	/// </summary>
	public class SpecialTitleLyaoutChange330 : MonoBehaviour {
		/// <summary>
		/// タイトルロゴ
		/// </summary>
		[SerializeField]
		private UISprite _title = null;

		/// <summary>
		/// 拡大縮小移動するオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject[] _scaleObject = null;

		/// <summary>
		/// 最大倍率
		/// </summary>
		[SerializeField]
		private float _maxRate = 1.3f;

		/// <summary>
		/// 基準幅
		/// </summary>
		private float _baseWidth = 0;

		/// <summary>
		/// 基準高さ
		/// </summary>
		private float _baseHeight = 0;

		/// <summary>
		/// 拡大縮小移動するオブジェクトの子の座標保持情報
		/// </summary>
		private Dictionary<int, Vector3> _scaleObjectOriginalPosition = null;

		/// <summary>
		/// Use this for initialization
		/// </summary>
		private void Start () {
			// The logo's size at Start is taken as its unscaled base, so it must not already be
			// scaled when this runs.
			_baseWidth = _title.width;
			_baseHeight = _title.height;

			_scaleObjectOriginalPosition = new Dictionary<int, Vector3>();
			for(int i = 0; i < _scaleObject.Length; ++i) {
				for(int j = 0; j < _scaleObject[i].transform.childCount;++j) {
					Transform child = _scaleObject[i].transform.GetChild(j);
					// Positions are keyed by each child's instance ID. Children added under these
					// objects later are not in the table, and the lookups below skip them.
					_scaleObjectOriginalPosition.Add(child.GetInstanceID(), child.transform.localPosition);
				}
			}

			UICamera.onScreenResize += ScreenSizeChanged;
			// Calling the handler once right after subscribing applies the correct layout for the
			// starting resolution.
			ScreenSizeChanged();
		}

		/// <summary>
		/// 破棄時処理
		/// </summary>
		private void OnDestroy() {
			UICamera.onScreenResize -= ScreenSizeChanged;
		}

		/// <summary>
		/// 解像度が変わった時の処理
		/// </summary>
		private void ScreenSizeChanged() {
			float screenWidth = (float)Screen.width;
			float screenHeight = (float)Screen.height;
			float baseRate = 16f/9f;
			// The width-to-height ratio is compared with 16/9 (about 1.778). For example,
			// 1920x1080 gives 1.778 and takes the restore branch.
			float screenSidePosXRate = screenWidth / screenHeight;

			//　設定倍率より大きい場合
			if(screenSidePosXRate >= baseRate) {
				// タイトルロゴのサイズを戻す
				_title.width = (int)_baseWidth;
				_title.height = (int)_baseHeight;
				
				// 画面真ん中に表示するオブジェクトは座標を戻す
				for(int i = 0; i < _scaleObject.Length; ++i) {
					for(int j = 0; j < _scaleObject[i].transform.childCount;++j) {
						Transform child = _scaleObject[i].transform.GetChild(j);
						Vector3 original;
						if(_scaleObjectOriginalPosition.TryGetValue(child.GetInstanceID(), out original) == true) {
							child.transform.localPosition = original;
						}
					}
				}
			} 
			// 設定倍率より小さい場合
			else {
				// 倍率を求める(最大倍率まで)
				float rate = baseRate / screenSidePosXRate;
				// A 4:3 screen gives 1.778 / 1.333 = 1.333, which the default _maxRate caps at
				// 1.3. A 600x200 logo then becomes 780x260, and a child at (100, 50) moves to
				// (130, 65).
				rate = rate > _maxRate ? _maxRate : rate;
				
				// タイトルロゴを拡大させる
				_title.width = (int)(_baseWidth*rate);
				_title.height = (int)(_baseHeight*rate);
				
				// 画面真ん中に表示するオブジェクトを移動させる
				for(int i = 0; i < _scaleObject.Length; ++i) {
					for(int j = 0; j < _scaleObject[i].transform.childCount;++j) {
						Transform child = _scaleObject[i].transform.GetChild(j);
						Vector3 original;
						if(_scaleObjectOriginalPosition.TryGetValue(child.GetInstanceID(), out original) == true) {
							child.transform.localPosition = original * rate;
						}
					}
				}
			}
		}
	}
}
