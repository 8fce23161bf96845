/*
 * Shows the player's viewer ID and a password passed in by the caller in an OK dialog. Each value
 * has a button that copies it to the clipboard and confirms the copy with a small dialog at panel
 * depth 100.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
	public class TransitionPublishDialog : MonoBehaviour
	{
		[SerializeField]
		private UILabel _idLabel;
		[SerializeField]
		private UILabel _passwardLabel;

		[SerializeField]
		private UIButton _idCopyButton;

		[SerializeField]
		private UIButton _passwardButton;

		public static void Create(string pass)
		{
			var prefab = UnityEngine.Object.Instantiate(Resources.Load("UI/layoutParts/TransitionToTwo/TransitionPublishDialog")) as GameObject;
			var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetTitleLabel(Data.SystemText.Get("BeyondHandover_0001"));
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetObj(prefab);
			var transitionDialog = prefab.GetComponent<TransitionPublishDialog>();
			transitionDialog.SetIdText(pass);
			transitionDialog.SetCopyButtonEvent(pass);
		}

		private void SetIdText(string pass)
		{
			// Groups the digits with the culture's separator and then replaces commas with spaces;
			// for example, 123456789 becomes 123 456 789 where the separator is a comma.
			_idLabel.text = $"{PlayerStaticData.UserViewerID:#,0}".Replace(",", " ");
			_passwardLabel.text = pass;
		}

		private void SetCopyButtonEvent(string pass)
		{
			_idCopyButton.onClick.Add(new EventDelegate(() =>
			{
				// Copies the plain ID, without any separators.
				NativePluginWrapper.SetStringToClipboard(PlayerStaticData.UserViewerID.ToString());

				var copyDialog = UIManager.GetInstance().CreateDialogClose(false, false);
				copyDialog.SetPanelDepth(100, false);
				copyDialog.SetSize(DialogBase.Size.S);
				copyDialog.SetText(Data.SystemText.Get("BeyondHandover_0014"), false);
				copyDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			}));

			// The closure captures pass, so the copied text is the value that was given to Create.
			_passwardButton.onClick.Add(new EventDelegate(() =>
			{
				NativePluginWrapper.SetStringToClipboard(pass);

				var copyDialog = UIManager.GetInstance().CreateDialogClose(false, false);
				copyDialog.SetPanelDepth(100, false);
				copyDialog.SetSize(DialogBase.Size.S);
				copyDialog.SetText(Data.SystemText.Get("BeyondHandover_0015"), false);
				copyDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			}));
		}
	}
}
