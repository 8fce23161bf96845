/*
 * The popup for reporting to the operators. Create builds a close-type dialog, puts a copy of this
 * component's prefab inside it and sends the blue button to OnPushConfirmButton without closing
 * the dialog. Start subscribes to the type toggles and the detail input, which keep the chosen
 * type and text in fields. Confirming checks the ten-minute cooldown, then the required fields,
 * then the length, and shows an error dialog for the first check that fails. Otherwise a
 * confirmation dialog opens whose button sends BattleReportTask. OnReportFinished stores the time,
 * shows a completion popup, closes the root dialog and, for battle reports, sends the trace log.
 */
using Cute;
using System;
using UnityEngine;
using Wizard.ErrorDialog;

namespace Wizard.UI.ReportToManagement
{
	/// <summary>
	/// 運営へ報告画面
	/// </summary>
	public class DialogReportToManagement : MonoBehaviour
	{
		const int REPORTABLE_INTERVAL_MIN = 10;
		const int UNSET_REPORT_TYPE = -1;
		/// <summary>
		/// This is the default for Create. Any other value marks a battle report, which sends the
		/// trace log after the report is done.
		/// </summary>
		public const long UNSET_BATTLE_ID = -1;
		
		[SerializeField] ReportType _reportTypeComp;
		[SerializeField] ReportDetail _reportDetailComp;
		[SerializeField] UISlider _scrollBar;

		DialogBase _rootDialog;
		/// <summary>
		/// Stays at -1 until a toggle is turned on. ReportType reports values from 1 upward.
		/// </summary>
		int _selectedReportType = UNSET_REPORT_TYPE;
		long _battleId = 0;
		string _inputtedReportDetail;

		/// <summary>
		/// ポップアップ表示作成
		/// </summary>
		public static DialogBase Create(long battleId = UNSET_BATTLE_ID)
		{
			var systemText = Data.SystemText;
			var dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.XL);
			dialog.SetTitleLabel(systemText.Get("Con_Management_002_Title"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(systemText.Get("Con_Management_005_Button"));

			var dialogObject = UnityEngine.Object.Instantiate(UIManager.GetInstance().DialogReportToManagement.gameObject);
			// Focusing the input keeps the caret where it is instead of selecting all of the text.
			dialogObject.GetComponentInChildren<UIInput>().selectAllTextOnFocus = false;
			var dialogScript = dialogObject.GetComponent<DialogReportToManagement>();
			dialogScript.Init(dialog, battleId);
			dialog.SetObj(dialogObject);
			dialog.onPushButton1 = () => dialogScript.OnPushConfirmButton();
			// The root dialog stays open when validation fails, so the typed text is kept. It is
			// closed in OnReportFinished.
			dialog.isNotCloseWindowButton1 = true;

			return dialog;
		}

		void Start()
		{
			_reportTypeComp.AddSelectCallback(ReportTypeSelectCallback);
			_reportDetailComp.AddChangeCallback(ReportDetailChangeCallback);
			_reportDetailComp.AddSelectCallback(ReportDetailSelectCallback);
		}

		void ReportTypeSelectCallback(int selectType)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			_selectedReportType = selectType;
		}

		void ReportDetailChangeCallback(string inputDetail)
		{
			_inputtedReportDetail = inputDetail;
		}

		void ReportDetailSelectCallback()
		{
			// Moves the slider to its end value when the input is focused.
			_scrollBar.value = 1;
		}

		/// <summary>
		/// Init
		/// </summary>
		public void Init(DialogBase rootDialog, long battleId)
		{
			_rootDialog = rootDialog;
			_battleId = battleId;
		}

		/// <summary>
		/// 「確認する」ボタンタップ時の処理
		/// </summary>
		public void OnPushConfirmButton()
		{
			if (IsTooEarly(REPORTABLE_INTERVAL_MIN))
			{
				ErrorDialog.Dialog.Create(ErrorCode._1251);
				return;
			}
			if (IsValidationError())
			{
				ErrorDialog.Dialog.Create(ErrorCode._1252);
				return;
			}
			if (IsTooLongDetail())
			{
				ErrorDialog.Dialog.Create(ErrorCode._1253);
				return;
			}

			// 確認画面を表示
			var systemText = Data.SystemText;
			var childDialog = UIManager.GetInstance().CreateDialogClose();
			// Adding 5 to the depth draws the confirmation dialog above the root dialog.
			childDialog.SetPanelDepth(this._rootDialog.GetPanelDepth() + 5);
			childDialog.SetTitleLabel(systemText.Get("Con_Management_002_Title"));
			childDialog.SetText(systemText.Get("Con_Management_006_Body"));
			childDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			childDialog.SetButtonText(systemText.Get("Con_Management_004_Button"));
			// 「通報する」をタップ時
			childDialog.onPushButton1 = () =>
			{
				var task = new BattleReportTask();
				task.SetParameter(_battleId, _selectedReportType, _inputtedReportDetail);
				// The report runs as a coroutine on this component. The type and text are read
				// when the button is pressed, not when the dialog opens.
				StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnReportFinished, null, null, true, false, true, true));
			};
		}

		/// <summary>
		/// 通報後の結果を受け取る
		/// </summary>
		void OnReportFinished(Cute.NetworkTask.ResultCode error)
		{
			// IsTooEarly parses this stored text back on the next confirm to enforce the cooldown.
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_REPORT_DATETIME, DateTime.Now.ToString());

			// 「運営報告完了」のポップアップ表示
			var systemText = Data.SystemText;
			var completeDialog = UIManager.GetInstance().CreateDialogClose();
			completeDialog.SetTitleLabel(systemText.Get("Con_Management_003_Title"));
			completeDialog.SetText(systemText.Get("Con_Management_007_Body"));
			completeDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

			_rootDialog.Close();
			
			// Only reports opened with a real battle id send the trace log.
			if (_battleId != UNSET_BATTLE_ID)
			{ // 戦闘の解析データ送信
				LocalLog.SendLastTraceLog(() => { });
			}
		}

		bool IsTooEarly(int reportableIntervalMin)
		{
			// Reads back the time written by OnReportFinished.
			var lastTime = DateTime.Parse(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_REPORT_DATETIME));
			var diff = DateTime.Now - lastTime;
			// Last report at 12:00 and now 12:07 gives 7 minutes, which is below 10, so it is too
			// early. At exactly 12:10, 10 is not below 10, so reporting is allowed.
			return diff.TotalMinutes < reportableIntervalMin;
		}

		bool IsValidationError()
		{
			// Fails if no type was chosen or the text is null or empty.
			return UNSET_REPORT_TYPE == _selectedReportType
				|| string.IsNullOrEmpty(_inputtedReportDetail);
		}

		bool IsTooLongDetail()
		{
			// This runs only after IsValidationError passed, so the text is not null. Exactly 500
			// characters is allowed and 501 is rejected.
			return _inputtedReportDetail.Length > ReportDetail.MAX_INPUT_LENGTH;
		}
	}
}
