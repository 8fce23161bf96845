/*
 * A title step that asks for a user name when none is stored. Start finishes at once if
 * PlayerStaticData already has a name; otherwise it opens an input dialog whose OK sends
 * NameUpdateTask. An empty entry shows a message whose closing calls Start again. Success stores
 * the name and finishes once the confirmation dialog closes. A request failure, or closing the
 * input dialog, sets IsCanceled.
 */
using Cute;
using static Cute.Toolbox;
using static Wizard.Data;

namespace Wizard.Title
{
    using static Cute.Toolbox;
    /// <summary>
    /// ユーザー名登録ID受付をおこなう。
    /// </summary>
    public class UserNameInput : ITitleProc
    {
        /// <summary>
        /// Holds the input dialog, but UpdateName replaces it with the empty-name message dialog.
        /// </summary>
        private DialogBase m_dialog = null;
        private UnityEngine.MonoBehaviour m_coroutineBehaviour;

		/// <summary>
		/// Keeps the submitted name so the success callback stores exactly what was sent.
		/// </summary>
		private string m_inputName = "";

        public bool IsFinished { get; private set; }
        public bool IsCanceled { get; private set; }

        public UserNameInput(UnityEngine.MonoBehaviour coroutineObj)
        {
            m_coroutineBehaviour = coroutineObj;
        }

        /// <summary>
        /// Being private, this constructor means instances can only be made with a coroutine host.
        /// </summary>
        private UserNameInput()
        { }

        public void Start()
        {
            IsFinished = !string.IsNullOrEmpty(PlayerStaticData.UserName);

            if (IsFinished)
            {
                return;
            }

            // ユーザー登録ID入力ダイアログを表示.
            SystemText systemText = Data.SystemText;
            // The same constant fills both of the dialog's limits (twice it, then it) and both
            // texts that receive a number.
            const int MAX_LENGTH_CHAR_NAME = 12;
            m_dialog = InputDialog.Create(MAX_LENGTH_CHAR_NAME * 2, MAX_LENGTH_CHAR_NAME, UIInput.KeyboardType.Default);

            m_dialog.SetTitleLabel(systemText.Get("Title_0001"));
            m_dialog.onPushButton1 = UpdateName;
            m_dialog.onCloseWithoutSelect = delegate () { IsCanceled = true; };
            m_dialog.SetPanelDepth(2000, false);
            // Label 0 is the field that UpdateName reads back; labels 2 and 3 get system texts.
            m_dialog.InputAreaObjs.labels[ 0 ].text = PlayerStaticData.UserName;
            m_dialog.InputAreaObjs.labels[ 2 ].text = systemText.Get("Title_0002");
            m_dialog.InputAreaObjs.labels[ 3 ].text = systemText.Get("Title_0024",new[] { MAX_LENGTH_CHAR_NAME.ToString() }) + "\n" + systemText.Get("Title_0025", new[] { MAX_LENGTH_CHAR_NAME.ToString() });
		}

		/// <summary>
		/// 入力したユーザー名を更新リクエスト。
		/// </summary>
		private void UpdateName()
        {
			// The loading overlay opens before validation, and every exit closes it: the empty
			// branch, success and both failure handlers.
			UIManager.GetInstance().createInSceneLoading( true );
			m_inputName = m_dialog.InputAreaObjs.labels[0].text;
            if (string.IsNullOrEmpty(m_inputName))
            {
                UIManager.GetInstance().closeInSceneLoading(true);
                SystemText systemText = Data.SystemText;
                m_dialog = UIManager.GetInstance().CreateDialogClose(false, false);
                m_dialog.SetTitleLabel(systemText.Get("Title_0001"));
                m_dialog.SetText(systemText.Get("Title_0014"), false);
                m_dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                // Closing the message reruns Start, which reopens the input dialog, since no name
                // has been stored yet.
                m_dialog.OnClose = Start;
                m_dialog.SetPanelDepth(3000, false);
                return;
            }

            // ステップ 1 ユーザー名登録
            Wizard.Battle.Tutorial.TutorialBattleMgrBase.ReportSuccessfulActionToServer(
                    Wizard.TutorialEnum.ReportType.REGIST_USER_NAME);

            // The tutorial report above is sent before this request and does not wait for its
            // result.
            NameUpdateTask task = new NameUpdateTask();
            task.SetParameter(m_inputName);

            m_coroutineBehaviour.StartCoroutine(NetworkManager.Connect(
                task, OnNameUpdateFinished, OnNameUpdateFailed, OnNameUpdateErrorCode, true, false, true, true));
		}


		/// <summary>
		/// ユーザー名更新完了。
		/// </summary>
		void OnNameUpdateFinished(Cute.NetworkTask.ResultCode error)
		{
			// The name is stored locally only after the server accepts it, and IsFinished waits
			// until the confirmation dialog closes.
			UIManager.GetInstance().closeInSceneLoading( true );
			UIManager.GetInstance().WebViewHelper.DestroyWebView();

			// 更新依頼をしたユーザー名をセットする.
			PlayerStaticData.UserName = m_inputName;

			SystemText systemText = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetTitleLabel(systemText.Get("Title_0003"));
			dialog.SetText(systemText.Get("Title_0004", new[] { m_inputName }), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetPanelDepth(2000, false);
            dialog.OnClose = delegate ()
            {
                IsFinished = true;
            };
		}


        /// <summary>
        /// ユーザー名情報リクエスト時のエラー。
        /// </summary>
        void OnNameUpdateFailed(Cute.NetworkTask.ResultCode code)
        {
            // Both error paths cancel the step instead of reopening the input dialog.
            IsCanceled = true;
            UIManager.GetInstance().closeInSceneLoading(true);
        }

        /// <summary>
        /// ユーザー名情報リクエスト時のエラー。
        /// </summary>
        void OnNameUpdateErrorCode(int code)
        {
            IsCanceled = true;
            UIManager.GetInstance().closeInSceneLoading(true);
        }
    }
}
