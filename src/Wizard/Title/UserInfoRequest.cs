/*
 * A title-screen step that loads the player's data from the server and then sets up the card
 * master. The deletion status in the LoadTask picks the path. A normal account initializes card
 * master data and then sets IsFinished. An account reserved for deletion that can still be
 * restored gets a dialog offering to cancel the deletion, which sends AccountDeleteCancelTask and
 * then reruns the load. One that can no longer be restored gets a dialog whose OK wipes local data
 * and soft-resets. Closing or declining these dialogs sets IsCanceled. Network calls run as
 * coroutines on the MonoBehaviour given to the constructor.
 */
using Cute;
using static Cute.Toolbox;
using static Wizard.Data;
using Wizard.Battle.Recovery;

namespace Wizard.Title
{
    using static Cute.Toolbox;
    /// <summary>
    /// PlayerStaticData の情報をサーバーからリクエストして更新する。
    /// </summary>
    public class UserInfoRequest : ITitleProc
    {
        private readonly UnityEngine.MonoBehaviour m_coroutineObj;

        public bool IsFinished { get; private set; }
        public bool IsCanceled { get; private set; }

        public UserInfoRequest(UnityEngine.MonoBehaviour coroutineObj)
        {
            m_coroutineObj = coroutineObj;
        }

        public void Start()
        {
            // Both flags are reset so that a new run starts from a clean state.
            IsFinished = IsCanceled = false;

            LoadTask task = new LoadTask();
            task.SetParameter();
            // The success callback ignores the result code; request failures go to
            // BaseTask.OnRequestFailed.
            m_coroutineObj.StartCoroutine(NetworkManager.Connect(
                task, (Cute.NetworkTask.ResultCode result) =>
                {
                    OnLoadTaskSuccess(task);
                },
                BaseTask.OnRequestFailed, null, true, false, true, true));
        }

        private void OnLoadTaskSuccess(LoadTask loadTask)
        {
            switch (loadTask.DeleteStatus)
            {
                // 削除予約アイコンの表示
                case LoadTask.AccountDeleteStatus.CAN_RESET_RESERVE:
                {
                    OnReceiveDeleteRegisterInfo(loadTask);
                    break;
                }
                // 削除予約アカウント復旧不可
                case LoadTask.AccountDeleteStatus.CAN_NOT_RESET_RESERVE:
                {
                    OnReceiveDeleteAccountCanNotReset();
                    break;
                }
                case LoadTask.AccountDeleteStatus.NONE:
                {
                    // IsFinished is set only when the card master callback runs, not when the load
                    // returns.
                    CardMaster.InitializeCardMaster(
                        Data.Load.data.CardMasterUpdateInfo,
                        () =>
                        {
                            IsFinished = true;
                        });
                    break;
                }
            }
        }

        private void OnReceiveDeleteAccountCanNotReset()
        {
            // The dialog is created first and gets its layout, text and handlers afterwards.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);

            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("MyPage_0092"));

            //　アカウントデータを削除して強制でタイトルへ戻る
            dialog.SetText(Data.SystemText.Get("MyPage_0096"), false);

            // OK wipes local data and restarts, so this path never sets IsFinished.
            dialog.onPushButton1 = delegate ()
            {
                DeleteUserData();
            };

            dialog.onCloseWithoutSelect = delegate ()
            {
                IsCanceled = true;
            };
        }

        /// <summary>
        /// Static, so it can be called without an instance. It clears certification fields, saved
        /// data, local logs and the battle recovery file, in that order, before the soft reset
        /// restarts the game.
        /// </summary>
        public static void DeleteUserData()
        {
            //データベース情報残:登録情報が重複
            Certification.InitializeFileds();
            SavedataManager.DeleteAll();
            LocalLog.ClearAllLog();
            RecoveryRecordManagerBase.DeleteRecoveryFile();
            //　ソフトリセット再起動
            SoftwareReset.exec(null, false);
        }

        /// <summary>
        /// 削除予約時の復旧期限表示.
        /// </summary>
        /// <param name="task">Task.</param>
        private void OnReceiveDeleteRegisterInfo(LoadTask task)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);

            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("MyPage_0092"));

            //　期限内にアカウントデータを復旧してね
            dialog.SetText(Data.SystemText.Get("MyPage_0095", new string[] { task.DeleteLimitDate }), false);
            dialog.SetButtonText(Data.SystemText.Get("MyPage_0100"), null, null);

            // The blue button starts the cancel request; the cancel button and closing without a
            // choice both set IsCanceled.
            dialog.onPushButton1 = StartAccountDeleteCancel;

            dialog.onPushButton2 = delegate ()
            {
                IsCanceled = true;
            };

            dialog.onCloseWithoutSelect = delegate ()
            {
                IsCanceled = true;
            };
        }

        /// <summary>
        /// 削除の取り消し.
        /// </summary>
        private void StartAccountDeleteCancel()
        {
            AccountDeleteCancelTask task;
            task = new AccountDeleteCancelTask();
            // On success the account is loaded again from the start.
            m_coroutineObj.StartCoroutine(NetworkManager.Connect(
                task, (Cute.NetworkTask.ResultCode result) =>
                {
                    OnSuccessAccountDeleteCancel();
                },
                null, null, true, false, true, true));
        }

        /// <summary>
        /// アカウントデータ復旧.
        /// </summary>
        private void OnSuccessAccountDeleteCancel()
        {
            // A fresh LoadTask reruns the same status switch, so the status returned after the
            // cancel decides the next step. This load also routes error codes to
            // BaseTask.OnFailedErrorCode.
            LoadTask loadTask = new LoadTask();
            loadTask.SetParameter();
            m_coroutineObj.StartCoroutine(NetworkManager.Connect(
                loadTask,
                (Cute.NetworkTask.ResultCode result) =>
                {
                    OnLoadTaskSuccess(loadTask);
                },
                BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true, true));
        }
    }
}
