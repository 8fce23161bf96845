/*
 * Shows a dialog where the player chooses whether to use the small resource set, and saves that
 * choice. Create builds a generic dialog, attaches the prefab to it, routes the dialog's buttons
 * to this component, and passes the title flag and the finish callback through Initialize. Start
 * fills in the size text, the notice text and the toggle's initial state from the saved status. On
 * OK, OnSelectOk compares the toggle with the saved status. It saves at once or asks for a restart
 * first, then reports through the finish callback.
 */
using Cute;
using System;
using UnityEngine;

namespace Wizard {
	/// <summary>
	/// 軽量アセットを使用するかどうかを選択するダイアログ.
	/// </summary>
	public partial class SmallResourceSelectDialog : MonoBehaviour {
		/// <summary>
		/// ダウンロード容量を表示するラベル.
		/// </summary>
		[SerializeField]
		private UILabel _downloadSizeLabel = null;

		/// <summary>
		/// 軽量アセットを使用するかどうかを切り替えるスイッチ.
		/// </summary>
		[SerializeField]
		private UIToggle _useSmallResource = null;

		/// <summary>
		/// 軽量アセットを使用しないを選択する説明ラベル.
		/// </summary>
		[SerializeField]
		private UILabel _noticeLabel = null;

		/// <summary>
		/// 作成したのがタイトルかどうか.
		/// </summary>
		private bool _isTitle = false;

		/// <summary>
		/// 終了時のイベント.(戻り値なし、引数なし)
		/// </summary>
		private Action _onFinish = null;

		/// <summary>
		/// 選択ダイアログを作る
		/// </summary>
		public static void Create(Action onFinish, Action onCancel, bool isTitle) {
			SystemText systemText = Data.SystemText;

			// The generic dialog frame is built first, and the prefab instance is attached to it
			// with SetObj, so the frame supplies the title, size, buttons and depth around the
			// prefab's content.
			DialogBase newDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			newDialog.SetTitleLabel(systemText.Get(isTitle ? "OtherTop_0017" : "MyPage_0088"));
			newDialog.SetSize(DialogBase.Size.M);
			newDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			newDialog.SetButtonText(systemText.Get("Common_0004"));
			newDialog.SetPanelDepth(2000, false);

			GameObject newDialogObj = Instantiate(Resources.Load("Prefab/UI/SmallResourceSelectDialog")) as GameObject;
			newDialog.SetObj(newDialogObj);
			SmallResourceSelectDialog selectDialog = newDialogObj.GetComponent<SmallResourceSelectDialog>();
			// The first button runs the instance's OnSelectOk. The second button and closing
			// without a choice both run onCancel. onFinish is not wired to the dialog here; it
			// reaches the instance only through Initialize.
			newDialog.onPushButton1 = () => selectDialog.OnSelectOk();
			newDialog.onPushButton2 = () => onCancel.Call();
			newDialog.onCloseWithoutSelect = () => onCancel.Call();
			
			// Initialize runs in the same call as Instantiate, before the component's Start, so
			// Start already sees the correct _isTitle when it picks the notice text.
			selectDialog.Initialize(isTitle, onFinish);
		}

		/// <summary>
		/// ダイアログの内部データを初期化する.
		/// </summary>
		private void Initialize(bool isTitle, Action onFinish) {
			_isTitle = isTitle;
			_onFinish = onFinish;
		}

		// Use this for initialization
		private void Start () {
			// Both the full and the small total storage sizes are fetched and formatted, so the
			// label can show the two download sizes side by side.
			float totalFullStrageUseSizeMb = Cute.Toolbox.AssetManager.GetTotalStrageUseSize(isSmallResource: false);
			float totalSmallStrageUseSizeMb = Cute.Toolbox.AssetManager.GetTotalStrageUseSize(isSmallResource: true);
			
			string fullStrageUseSize = Cute.AssetManager.GetSuffixByDigit(totalFullStrageUseSizeMb);
			string smallStrageUseSize = Cute.AssetManager.GetSuffixByDigit(totalSmallStrageUseSizeMb);

			// ダウンロード容量を表示する
			_downloadSizeLabel.text = Data.SystemText.Get("Title_0052", fullStrageUseSize, smallStrageUseSize);

			// セーブ情報から軽量アセットを使用するかどうかを初期化する
			_useSmallResource.value = PlayerPrefsCache.Instance.GetValue(PlayerPrefsWrapper.SMALL_RESOURCE_STATUS) == 2;

			// 説明文を切り替える
			_noticeLabel.text = Data.SystemText.Get(_isTitle ? "Title_0054" : "Title_0058");

			// トグル切り替え時処理
			_useSmallResource.onChange.Add(new EventDelegate(() => OnClickUseSmallResource()));
		}

		/// <summary>
		/// 小さい容量を使用するチェック状態が変化した時の処理.
		/// </summary>
		private void OnClickUseSmallResource() {
			// The first onChange callback after Start registers the handler plays no sound. Every
			// later one plays the sound that matches the toggle's new value.
			if (_isFirstCallUseSmallResourceToggleChange == false) {
				GameMgr.GetIns().GetSoundMgr().PlaySe(_useSmallResource.value ? Se.TYPE.SYS_USE_SMALLRESOURCE : Se.TYPE.SYS_UNUSE_SMALLRESOURCE);
			}
			_isFirstCallUseSmallResourceToggleChange = false;
		}

		/// <summary>
		/// OKボタンが押された時の処理.
		/// </summary>
		private void OnSelectOk() {
			// セーブ情報を更新する
			int saveResourceStatusBefore = PlayerPrefsCache.Instance.GetValue(PlayerPrefsWrapper.SMALL_RESOURCE_STATUS);
			// Only a stored 2 counts as using the small set. Any other stored value, including 0,
			// reads as the full set.
			bool isUseSmallResourceBefore = PlayerPrefsCache.Instance.GetValue(PlayerPrefsWrapper.SMALL_RESOURCE_STATUS) == 2;
			bool isUseSmallResourceNow = _useSmallResource.value;

			// 同じ容量の場合は何もしない
			if (isUseSmallResourceBefore == isUseSmallResourceNow) {
				// Even when the choice is unchanged, a stored 0 is replaced with 1 or 2.
				// Confirming the default therefore still records an explicit choice.
				if (saveResourceStatusBefore == 0) {
					DecideResourceType(_useSmallResource.value);
				}
				Cute.EventExtension.Call(_onFinish);
				return;
			}

			// タイトルで選択している場合は再起動を促さずに決定する
			if (_isTitle) {
				// On the title screen the change is saved without a restart prompt.
				DecideResourceType(_useSmallResource.value);
				Cute.EventExtension.Call(_onFinish);
				return;
			}

			// 再起動を促す
			DialogBase newDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			string selectText = Data.SystemText.Get(isUseSmallResourceNow ? "System_0062" : "System_0061");
			newDialog.SetText(Data.SystemText.Get("MyPage_0089", selectText), isLeftAlignment: false);
			newDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			// In the restart prompt, only the first button saves the new choice. _onFinish is tied
			// to the dialog closing instead, so the caller is notified whether or not the choice
			// was saved.
			newDialog.onPushButton1 = () => DecideResourceType(_useSmallResource.value);
			newDialog.OnClose = () => Cute.EventExtension.Call(_onFinish);
		}

		/// <summary>
		/// 軽量アセット設定フラグを決定する.
		/// </summary>
		private void DecideResourceType(bool isSmall) {
			// Only 2 (small) or 1 (full) is ever written here.
			PlayerPrefsCache.Instance.SetValue(PlayerPrefsWrapper.SMALL_RESOURCE_STATUS, isSmall ? 2 : 1);
		}

		/// <summary>
		/// トグルの切り替えが初回呼び出しかどうか.
		/// </summary>
		private bool _isFirstCallUseSmallResourceToggleChange = true;
	}
}
