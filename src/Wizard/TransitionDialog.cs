/*
 * Shows a confirmation dialog whose action button stays disabled until the player ticks the
 * toggle. Create builds the dialog around the prefab, Initialize hooks the toggle and fills in the
 * caution text, and pressing the action button runs the onExec callback through PublishCode.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
	public class TransitionDialog : MonoBehaviour
	{
		[SerializeField]
		private UIToggle _toggle;
		[SerializeField]
		private UIScrollView _scrollView;
		[SerializeField]
		private UILabel _coutionLabel;
		[SerializeField]
		private UILabel _coutionTitleLabel;
		/// <summary>
		/// Skips the first toggle event, so that event plays no sound, raises no OnChange and
		/// leaves the button state unchanged.
		/// </summary>
		private bool _firstToggleCall = true;
		private System.Action _completePublishTransitionCode;

		/// <summary>
		/// Called with the toggle value on each change after the first.
		/// </summary>
		public System.Action<bool> OnChange;

		public static void Create(System.Action onExec)
		{
			var prefab = UnityEngine.Object.Instantiate(Resources.Load("UI/layoutParts/TransitionToTwo/TransitionDialog")) as GameObject;
			var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			var text = Data.SystemText;
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(text.Get("BeyondHandover_0003"), text.Get("Common_0005"));
			dialog.SetTitleLabel(text.Get("BeyondHandover_0001"));
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetObj(prefab);
			var transitionDialog = prefab.GetComponent<TransitionDialog>();
			transitionDialog.Initialize(onExec);
			dialog.SetButtonDelegate(new EventDelegate(() => { transitionDialog.PublishCode(); }));
			// The first button starts disabled; OnChangeToggle enables it only while the toggle is
			// checked.
			dialog.SetButtonDisable(true, false, false, false);
		}

		private void Initialize(System.Action onExec)
		{
			_toggle.onChange.Add(new EventDelegate(() => { OnChangeToggle(); }));
			_completePublishTransitionCode = onExec;

			_coutionLabel.text = Data.SystemText.Get("BeyondHandover_0012");
			_coutionTitleLabel.text = Data.SystemText.Get("BeyondHandover_0016");
			
			// The grid is repositioned after the caution text is set, so the layout fits the new
			// label sizes, and then the scroll position returns to the start.
			_scrollView.GetComponent<FlexibleGrid>().Reposition();
			_scrollView.ResetPosition();
		}

		private void OnChangeToggle()
		{
			// OnStartでチェックボタンのイベントが動き、SEを再生するのでボツ
			if (!_firstToggleCall)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(_toggle.value ? Se.TYPE.SYS_TOGGLE_ON : Se.TYPE.SYS_TOGGLE_OFF);
				OnChange.Call(_toggle.value);
				// Expects its direct parent to carry the DialogBase; checking the toggle enables
				// the first button and unchecking disables it again.
				transform.parent.GetComponent<DialogBase>().SetButtonDisable(!_toggle.value, false,false,false);
			}

			_firstToggleCall = false;
		}

		private void PublishCode()
		{
			_completePublishTransitionCode.Call();
		}
	}
}
