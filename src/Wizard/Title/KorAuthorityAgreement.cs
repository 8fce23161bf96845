/*
 * Title-sequence step for Korean optional personal-information consent. It finishes at once unless
 * the text language is Korean and the agreement is not yet recorded. Otherwise it opens a web view
 * whose two buttons are agree and cancel. Agreeing sends an acceptance request, and the step
 * finishes only when the shared agreement state reads Agreed afterwards.
 */
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.Title
{
    using static Cute.Toolbox;
    /// <summary>
    /// 選択的個人情報の取扱い.
    /// </summary>
    public class KorAuthorityAgreement : ITitleProc
    {
        public bool IsFinished { get; private set; }

        public bool IsCanceled { get; private set; }

        private readonly MonoBehaviour _coroutineObj;

        public KorAuthorityAgreement(MonoBehaviour coroutineObj)
        {
            _coroutineObj = coroutineObj;
        }

        public void Start()
        {
            // The language setting is compared with the enum member's name as a string.
            if (CustomPreference.GetTextLanguage() != Global.LANG_TYPE.Kor.ToString())
            {
                IsFinished = true;
                return;
            }

            if (PlayerStaticData.KorAuthorityAgreementState == PlayerStaticData.AgreementState.Agreed)
            {
                IsFinished = true;
                return;
            }

            // The lambda labels the two dialog buttons; OnClickAgree and Cancel are handed over as
            // the agree and cancel handlers.
            UIManager.GetInstance().WebViewHelper.OpenWebView(
                WebViewHelper.WebViewType.KOR_AUTHORITY,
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
            task.SetParameter(AcceptAgreementTask.Type.KorAuthority);
            _coroutineObj.StartCoroutine(
                NetworkManager.Connect(
                    task,
                    result =>
                    {
                        // The shared state is checked instead of the result, so a response that
                        // does not leave it at Agreed sets neither flag and the step stays open.
                        if (PlayerStaticData.KorAuthorityAgreementState == PlayerStaticData.AgreementState.Agreed)
                        {
                            IsFinished = true;
                        }
                    },
                    null,
                    null,
                    true,
                    false,
                    true,
                    true
                )
            );
        }

        private void Cancel()
        {
            IsCanceled = true;
        }
    }
}
