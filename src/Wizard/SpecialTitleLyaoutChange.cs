using UnityEngine;

namespace Wizard {
	/// <summary>
	/// 特殊端末対応のタイトル画面レイアウト変更
	/// </summary>
	public class SpecialTitleLyaoutChange : MonoBehaviour {
		/// <summary>
		/// 上側座標指定Object
		/// </summary>
		[SerializeField]
		private GameObject _topPosition = null;

		/// <summary>
		/// 上側移動Object
		/// </summary>
		[SerializeField]
		private GameObject _topMoveObject = null;

		/// <summary>
		/// 下側座標指定Object
		/// </summary>
		[SerializeField]
		private GameObject _bottomPosition = null;

		/// <summary>
		/// 下側移動Object
		/// </summary>
		[SerializeField]
		private GameObject _bottomMoveObject = null;

		/// <summary>
		/// 上側座標指定Objectがこれより下にならないようにする境界Object
		/// </summary>
		[SerializeField]
		private GameObject _defenceTop = null;

		/// <summary>
		/// 下側座標指定Objectがこれより上にならないようにする境界Object
		/// </summary>
		[SerializeField]
		private GameObject _defenceBottom = null;

		/// <summary>
		/// 上側移動Objectの初期座標
		/// </summary>
		private Vector3 _originalPositionTop = Vector3.zero;

		/// <summary>
		/// 下側移動Objectの初期座標
		/// </summary>
		private Vector3 _originalPositionBottom = Vector3.zero;

		/// <summary>
		/// 保存解像度幅
		/// </summary>
		private int _saveWidth = 0;

		/// <summary>
		/// 保存解像度高さ
		/// </summary>
		private int _saveHeight = 0;

		/// <summary>
		/// Use this for initialization
		/// </summary>
		private void Start () {
			// Starting positions are captured once so that each resize restores them before
			// clamping again, instead of stacking new offsets on earlier ones.
			_originalPositionTop = _topMoveObject.transform.position;
			_originalPositionBottom = _bottomMoveObject.transform.position;
			SaveScreenSize();
			UICamera.onScreenResize += ScreenSizeChanged;
		}

		/// <summary>
		/// 破棄時処理
		/// </summary>
		private void OnDestroy() {
			// The event is static, so it must be removed here or it would keep calling into a
			// destroyed object.
			UICamera.onScreenResize -= ScreenSizeChanged;
		}

		/// <summary>
		/// 画面解像度が変わった時の処理
		/// </summary>
		private void ScreenSizeChanged() {
			_topMoveObject.transform.position = _originalPositionTop;
			_bottomMoveObject.transform.position = _originalPositionBottom;
			CheckTop();
			CheckBottom();
		}

		/// <summary>
		/// 画面解像度を保存する
		/// </summary>
		private void SaveScreenSize() {
			_saveWidth = Screen.width;
			_saveHeight = Screen.height;
		}

		/// <summary>
		/// ゲームループ
		/// </summary>
		private void Update () {
			// Size changes are also polled here. Positions are reset on a change, and the clamps
			// below then run every frame.
			if(Screen.width != _saveWidth || Screen.height != _saveHeight)	{
				_topMoveObject.transform.position = _originalPositionTop;
				_bottomMoveObject.transform.position = _originalPositionBottom;
				SaveScreenSize();
			}
			CheckTop();
			CheckBottom();
		}

		/// <summary>
		/// 上側の確認
		/// </summary>
		private void CheckTop() {
			// If the top marker falls below the boundary, the whole top object is raised by the
			// gap. For example, marker y 0.8 and boundary y 1.0 move the object up by 0.2.
			if(_topPosition.transform.position.y < _defenceTop.transform.position.y) {
				Vector3 pos = _topMoveObject.transform.position;
				pos.y += _defenceTop.transform.position.y - _topPosition.transform.position.y;
				_topMoveObject.transform.position = pos;
			}
		}

		/// <summary>
		/// 下側の確認
		/// </summary>
		private void CheckBottom() {
			// This mirrors CheckTop: if the bottom marker rises above its boundary, the bottom
			// object is lowered by the gap.
			if(_bottomPosition.transform.position.y > _defenceBottom.transform.position.y) {
				Vector3 pos = _bottomMoveObject.transform.position;
				pos.y -= _bottomPosition.transform.position.y - _defenceBottom.transform.position.y;
				_bottomMoveObject.transform.position = pos;
			}
		}
	}
}
