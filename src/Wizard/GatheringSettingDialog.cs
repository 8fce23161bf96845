/*
 * Shows a gathering's rules in a closable dialog and lets the user stop the gathering. Create
 * builds the dialog frame and instantiates the prefab, and Initialize puts this object inside the
 * frame and passes the info to the rule view. The stop button opens a red/cancel confirmation.
 * Confirming sends the interrupt request, then hides this dialog, shows a completion notice and
 * returns to My Page.
 */
using UnityEngine;

namespace Wizard
{
	public class GatheringSettingDialog : MonoBehaviour
	{
		[SerializeField]GatheringRuleView _ruleView;
		[SerializeField]UIButton _stopButton;

		/// <summary>
		/// Same depth for both dialogs opened from this one, the stop confirmation and the
		/// completion notice.
		/// </summary>
		const int ADDITIONAL_DIALOG_DEPTH = 15;
		/// <summary>
		/// Kept so the interrupt response can hide this dialog.
		/// </summary>
		DialogBase _dialog;
		
		public static void Create(GameObject prefab, GatheringInfo info)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false,false);
			
			var rule = Object.Instantiate(prefab).GetComponent<GatheringSettingDialog>();
			rule.Initialize(info, dialog);
		}
		
		void Initialize(GatheringInfo info, DialogBase dialog)
		{
			_dialog = dialog;
			
			dialog.SetObj(gameObject);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			dialog.SetTitleLabel(Data.SystemText.Get("Gathering_Information_0012"));
			dialog.SetSize(DialogBase.Size.M);
			
			_ruleView.SetGatheringInfo(info);
		}

		void Start()
		{
			_stopButton.onClick.Add(new EventDelegate(()=>
			                                          {
				OnClickStopButton();
			}));
		}
		
		void OnClickStopButton()
		{
			// Nothing is sent here; the request goes out only from the confirmation's red button.
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE, false );

			var dialog = UIManager.GetInstance().CreateDialogClose(false, false);

			var systemText = Data.SystemText;
			dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
			dialog.SetButtonText( systemText.Get("Gathering_Information_0018"), systemText.Get("Common_0005"), null );
			dialog.SetText( systemText.Get("Gathering_Information_0017"), false );
			dialog.SetTitleLabel( Data.SystemText.Get("Gathering_Information_0020") );
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetPanelDepth( ADDITIONAL_DIALOG_DEPTH, false );

			dialog.onPushButton1 = ()=>
			{
				StopGathering();
			};

		}

		void StopGathering()
		{
			var task = new GatheringInterruptTask();

			StartCoroutine( Cute.Toolbox.NetworkManager.Connect(
				task,
				(code)=>
				{
					// The settings dialog is hidden before the completion notice is created.
					_dialog.SetActive(false);
					var dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Gathering_Information_0019"));
					dialog.SetPanelDepth( ADDITIONAL_DIALOG_DEPTH, false );
					// The return to My Page starts as the notice begins closing, not after it has
					// closed.
					dialog.OnCloseStart = ()=>
					{
						Gathering.BackToMyPageForDrop();
					};
				}, null, null, true, false, true, true));
		}
	}
}
