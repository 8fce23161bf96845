/*
 * Shows a small dialog where the player types a viewer ID; the right button passes it on as an
 * int. Create loads the prefab from Resources, instantiates it and runs Init. Init wraps the
 * instance in a close dialog and keeps the right button disabled until UIUtil.IsValidViewerId
 * accepts the current text.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// プレイヤーIDで検索するダイアログ画面
	/// </summary>
	public class DialogInputViewerId : UIBase
	{
		[SerializeField]
		private UIInputWizard _uiInputViewerId;

		/// <summary> ダイアログの作成 </summary>
		/// <param name="title">ダイアログのタイトル</param>
		/// <param name="rightBtnText">ダイアログの右のボタン</param>
		/// <param name="onPushRightBtn">ダイアログの右のボタンを押したコールバック</param>
		public static void Create(string title, string rightBtnText, System.Action<int> onPushRightBtn)
		{
			var prefab = Resources.Load("UI/layoutParts/DialogInputViewerId") as GameObject;
			var dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogInputViewerId>();

			dialog.Init(title, rightBtnText, onPushRightBtn);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="title">ダイアログのタイトル</param>
		/// <param name="rightBtnText">ダイアログの右のボタン</param>
		/// <param name="onPushRightBtn">ダイアログの右のボタンを押したコールバック</param>
		public void Init(string title, string rightBtnText, System.Action<int> onPushRightBtn)
		{
			var dialog = UIManager.GetInstance().CreateDialogClose();

			// タイトル
			dialog.SetTitleLabel(title);
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetObj(gameObject);

			// ボタン
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

			// 右のボタン
			dialog.SetButtonText(rightBtnText);
			// The text is parsed only when the button is pressed. Input starts empty, and the
			// button stays disabled until the text passes the validity check.
			dialog.onPushButton1 = () => { onPushRightBtn(int.Parse(_uiInputViewerId.value)); };

			// The first argument is the right button's disabled state, as the onChange handler
			// below shows. It starts disabled.
			dialog.SetButtonDisable(true, false, false, false);

			// ビューワーIDが入力されていたらボタンを有効化する
			_uiInputViewerId.value = string.Empty;
			_uiInputViewerId.onChange.Clear();
			_uiInputViewerId.onChange.Add
			(
				new EventDelegate(() =>
				{
					dialog.SetButtonDisable(!UIUtil.IsValidViewerId(_uiInputViewerId.value), false, false, false);
				})
			);
		}
	}
}
