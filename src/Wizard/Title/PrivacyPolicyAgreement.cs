/*
 * Title-sequence step that shows the privacy policy in a web view with agree and cancel buttons.
 * Agreeing sends an acceptance request without a result handler. Completion is read from the
 * shared agreement state, so IsFinished is true whenever that state is Agreed.
 */
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard.Title
{
    /// <summary>
    /// プライバシーポリシー同意.
    /// </summary>
    public class PrivacyPolicyAgreement:ITitleProc
    {
        /// <summary>
        /// Derived, not stored: it follows the shared state and can already be true before Start
        /// runs.
        /// </summary>
        public bool IsFinished => PlayerStaticData._privacyPolicyAgreementState == PlayerStaticData.AgreementState.Agreed;

        public bool IsCanceled { get; private set; }

        private readonly MonoBehaviour _coroutineObj;

        public PrivacyPolicyAgreement(MonoBehaviour coroutineObj)
        {
            _coroutineObj = coroutineObj;
        }

        public void Start()
        {
            UIManager.GetInstance().WebViewHelper.OpenWebView(
                WebViewHelper.WebViewType.PRIVACY_POLICY,
                dialog =>
                {
                    SystemText systemText = Data.SystemText;
                    dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
                    dialog.SetButtonText(
                        systemText.Get("Title_0022"),
                        systemText.Get("Title_0023")
                    );
                },
                null,
                OnClickAgree,
                Cancel
            );
        }

        private void OnClickAgree()
        {
            var task = new AcceptAgreementTask();
            task.SetParameter(AcceptAgreementTask.Type.PrivacyPolicy);
            // No result callback is passed; whether the step ends is seen only through IsFinished.
            _coroutineObj.StartCoroutine(NetworkManager.Connect(task, null, null, null, true, false, true, true));
        }

        private void Cancel()
        {
            IsCanceled = true;
        }
    }
}
