/*
 * Title-sequence step that shows the terms of service in a web view with agree and cancel buttons.
 * Agreeing sends an acceptance request without a result handler. Completion is read from the
 * shared agreement state, so IsFinished is true whenever that state is Agreed.
 */
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard.Title
{
    /// <summary>
    /// 利用規約同意.
    /// </summary>
    public class TOSAgreement:ITitleProc
    {
        /// <summary>
        /// Derived, not stored: it follows the shared state and can already be true before Start
        /// runs.
        /// </summary>
        public bool IsFinished => PlayerStaticData._tosAgreementState == PlayerStaticData.AgreementState.Agreed;

        public bool IsCanceled { get; private set; }

        private readonly MonoBehaviour _coroutineObj;

        public TOSAgreement(MonoBehaviour coroutineObj)
        {
            _coroutineObj = coroutineObj;
        }

        public void Start()
        {
            UIManager.GetInstance().WebViewHelper.OpenWebView(
                WebViewHelper.WebViewType.TOS,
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
            task.SetParameter(AcceptAgreementTask.Type.TOS);
            // No result callback is passed; whether the step ends is seen only through IsFinished.
            _coroutineObj.StartCoroutine(NetworkManager.Connect(task, null, null, null, true, false, true, true));
        }

        private void Cancel()
        {
            IsCanceled = true;
        }
    }
}
