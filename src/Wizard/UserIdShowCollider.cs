using UnityEngine;

namespace Wizard {
	/// <summary>
	/// ユーザーIDを表示と非表示を切り替える
	/// </summary>
	public class UserIdShowCollider : MonoBehaviour {
		/// <summary>
		/// 非表示時の親
		/// </summary>
		[SerializeField]
		private GameObject _hideIdRoot = null;

		/// <summary>
		/// 表示時の親
		/// </summary>
		[SerializeField]
		private GameObject _showIdRoot = null;

		/// <summary>
		/// ラベル
		/// </summary>
		[SerializeField]
		private UILabel _label = null;

		/// <summary>
		/// ボタン
		/// </summary>
		[SerializeField]
		private UIButton _button = null;

		/// <summary>
		/// 表示状態かどうか
		/// </summary>
		private bool _visible = false;

		/// <summary>
		/// Use this for initialization
		/// </summary>
		private void Start () {
			// The ID starts hidden every time this component starts.
			UpdateIdVisible(false);
			_button.onClick.Add(new EventDelegate(() => {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				UpdateIdVisible(!_visible);
			}));
			bool isTopScene = UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Title;
			// The same control uses a different label on the title scene than elsewhere.
			_label.text = Data.SystemText.Get(isTopScene ? "Title_0043" : "Title_0044");
		}

		/// <summary>
		/// idを表示するかどうかを更新する
		/// </summary>
		/// <param name="visible"></param>
		private void UpdateIdVisible(bool visible) {
			// Exactly one of the two roots is active at any time.
			_visible = visible;
			_showIdRoot.SetActive(visible);
			_hideIdRoot.SetActive(!visible);
		}
	}
}
