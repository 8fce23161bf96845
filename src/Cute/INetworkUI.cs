namespace Cute
{
	/// <summary>
	/// What NetworkManager shows while a request runs and when it fails: the loading mark and the
	/// error dialogs. The game sets its Wizard.NetworkUI into NetworkManager.NetworkUI.
	/// </summary>
	public interface INetworkUI
	{
		void StartLoading(bool notEditor);
		void StopLoading();
		string GetText(string code);
		void GoToMypage();
		void SoftwareRest();
		void OpenRetryAndToTitleErrorPopUp(string title, string message, string errorCode);
		void OpenGoToTitleErrorPopUp(string title, string message, string errorCode);
		void OpenCloseOnlyErrorPopUp(int resultCode);
		void OpenAccountBlockErrorPopUp(int resultCode);
		void OpenAccountLimitedBlockErrorPopUp(int resultCode, string endTimeText);
		void OpenGotoStoreErrorPopup();
		void OpenResourceVersionUpPopUp();
		void OpenSessionErrorPopUp();
		bool isCloseDialogGroupError(int resultCode);
		void OpenAllMaintenancePopUp(int resultCode, string endTime);
		void OpenEachFunctionMaintenancePopUp(int resultCode);
	}
}
