/*
 * Starts server requests as coroutines on this Unity component and, when each finishes, calls a
 * method on a caller-chosen GameObject through SendMessage. Every Start method first stores the
 * target object and the method name in two shared fields, then builds a task and passes it to
 * NetworkManager.Connect with a completion callback and the shared BaseTask failure handlers.
 * Because all requests share one target, starting a second request before the first completes
 * overwrites it, so the first completion reports to the second caller. It also builds error text
 * keys from codes and keeps a flag in PlayerPrefs.
 */
using Cute;
using UnityEngine;
using Wizard;
using static Wizard.Data;
using Wizard.Scripts.Network.Task.Arena;
using Wizard.Scripts.Network.Task.Arena.TwoPick;




    public class TaskManager : MonoBehaviour
    {
        private NetworkManager networkManager;

        /// <summary>
        /// Name of the method invoked on returnSendObj when a request completes; it is overwritten
        /// by every Start call.
        /// </summary>
        private string returnMsg = "";

        private GameObject returnSendObj;
        /// <summary>
        /// Set in Awake, so GetInstance returns null until some instance has woken, and the last
        /// instance to wake replaces any earlier one.
        /// </summary>
        private static TaskManager main;

        private void Awake()
        {
            TaskManager.main = this;
        }

        /// <summary>
        ///   <para>TaskManagerのシングルトンの実装</para>
        /// </summary>
        public static TaskManager GetInstance()
        {
            return TaskManager.main;
        }

        /// <summary>
        ///   <para>ネットワークマネージャーを手に入れる。</para>
        /// </summary>
        /// <returns></returns>
        private NetworkManager getNetworkManager()
        {
            // The manager is looked up from Toolbox once and then reused for every later request.
            if (this.networkManager == null)
            {
                this.networkManager = Toolbox.NetworkManager;
            }
            return this.networkManager;
        }

        /// <summary>
        /// メールTOPのデータ取得
        /// </summary>
        /// <param name="sendObj">戻り値を返すゲームオブジェクト</param>
        /// <param name="msg">返信させるメッセージ</param>
        /// <param name="isTutorial">チュートリアルタスクフラグ</param>
        public void StartMailTop(GameObject sendObj, string msg, bool isTutorial)
        {
            this.returnMsg = msg;
            this.returnSendObj = sendObj;

            MailTopTask task = new MailTopTask();
            task.SetParameter(isTutorial);
            // The coroutine belongs to this component, so Unity stops it if this GameObject is
            // disabled or destroyed before the request finishes.
            base.StartCoroutine(this.getNetworkManager().Connect(task, new System.Action<NetworkTask.ResultCode>(mailtop), new System.Action<NetworkTask.ResultCode>(BaseTask.OnRequestFailed), new System.Action<int>(BaseTask.OnFailedErrorCode), true, false, true, true));
        }

        /// <summary>
        ///   <para>メールタスク</para>
        /// </summary>
        /// <param name="error"></param>
        private void mailtop(NetworkTask.ResultCode error)
        {
            // The result code is ignored, so the receiver gets only the message call and must read
            // any outcome elsewhere.
            this.returnSendObj.SendMessage(returnMsg);
        }
        
        private void ReadMail(NetworkTask.ResultCode error)
        {
            this.returnSendObj.SendMessage(returnMsg);
        }

private void UserData(NetworkTask.ResultCode error)
        {
            this.returnSendObj.SendMessage(returnMsg);
        }

        public void StartArenaTopTaskData(GameObject sendObj, string msg, int mode)
        {
            returnMsg = msg;
            returnSendObj = sendObj;
            // The concrete task class comes from the factory keyed by mode, so one entry point
            // serves every arena mode that the factory handles.
            var task = ArenaTopTaskBase.GetTaskInstance(mode);
            task.SetParameter();
            base.StartCoroutine(getNetworkManager().Connect(task, new System.Action<NetworkTask.ResultCode>(ArenaTopTaskData), new System.Action<NetworkTask.ResultCode>(BaseTask.OnRequestFailed), new System.Action<int>(BaseTask.OnFailedErrorCode), true, false, true, true));
        }

        private void ArenaTopTaskData(NetworkTask.ResultCode error)
        {
            this.returnSendObj.SendMessage(this.returnMsg);
        }

        public void StartArenaPrepareData(GameObject sendObj, string msg, int mode, int payType)
        {
            returnMsg = msg;
            returnSendObj = sendObj;
            var task = ArenaEntryTaskBase.GetTaskInstance(mode);
            task.SetParameter(payType);
            base.StartCoroutine(getNetworkManager().Connect(task, new System.Action<NetworkTask.ResultCode>(ArenaPrepareData), new System.Action<NetworkTask.ResultCode>(BaseTask.OnRequestFailed), new System.Action<int>(BaseTask.OnFailedErrorCode), true, false, true, true));
        }

        private void ArenaPrepareData(NetworkTask.ResultCode error)
        {
            this.returnSendObj.SendMessage(this.returnMsg);
        }

        /// <summary>
        /// Unlike the older Start methods, this one leaves storing the target and message to
        /// StartTask.
        /// </summary>
        public void StartArenaClassCharaChooseData(GameObject sendObj, string msg, int classId)
        {

            ClassCharaChooseTask task = new ClassCharaChooseTask();
            task.SetParameter(classId);
            StartTask(task, sendObj, msg);
        }

        /// <summary>
        /// Generic path for any prepared task: it records the reply target and routes completion to
        /// the private SendMessage overload below.
        /// </summary>
        public void StartTask(NetworkTask task, GameObject sendObj, string msg)
        {
            returnMsg = msg;
            returnSendObj = sendObj;
            base.StartCoroutine(getNetworkManager().Connect(task,
                new System.Action<NetworkTask.ResultCode>(SendMessage),
                new System.Action<NetworkTask.ResultCode>(BaseTask.OnRequestFailed),
                new System.Action<int>(BaseTask.OnFailedErrorCode),
                true,
                false,
                true,
                true
            ));
        }

        public void StartArenaCardChooseTaskData(GameObject sendObj, string msg, int selectedId)
        {

            CardChooseTask task = new CardChooseTask();
            task.SetParameter(selectedId);
            StartTask(task, sendObj, msg);
        }

        /// <summary>
        /// Differs from Component.SendMessage(string) only by parameter type; the
        /// Action&lt;ResultCode&gt; delegate in StartTask resolves to this overload, which then
        /// calls the string version on the stored target.
        /// </summary>
        private void SendMessage(NetworkTask.ResultCode error)
        {
            this.returnSendObj.SendMessage(this.returnMsg);
        }

        public void StartArenaRetireTaskData(GameObject sendObj, string msg, int mode)
        {
            returnMsg = msg;
            returnSendObj = sendObj;
            // As with the other arena requests, mode selects the concrete retire task, and
            // SetParameter must run before Connect.
            var task = ArenaRetireTaskBase.GetTaskInstance(mode);
            task.SetParameter();
            base.StartCoroutine(getNetworkManager().Connect(task, new System.Action<NetworkTask.ResultCode>(ArenaRetireTaskData), new System.Action<NetworkTask.ResultCode>(BaseTask.OnRequestFailed), new System.Action<int>(BaseTask.OnFailedErrorCode), true, false, true, true));
        }

        private void ArenaRetireTaskData(NetworkTask.ResultCode error)
        {
            this.returnSendObj.SendMessage(this.returnMsg);
        }

        public void StartArenaFinishTaskData(GameObject sendObj, string msg, int mode)
        {
            returnMsg = msg;
            returnSendObj = sendObj;

            FinishTask task = new FinishTask();
            task.SetParameter();
            base.StartCoroutine(getNetworkManager().Connect(task, new System.Action<NetworkTask.ResultCode>(ArenaFinishTaskData), new System.Action<NetworkTask.ResultCode>(BaseTask.OnRequestFailed), new System.Action<int>(BaseTask.OnFailedErrorCode), true, false, true, true));
        }

        private void ArenaFinishTaskData(NetworkTask.ResultCode error)
        {
            this.returnSendObj.SendMessage(this.returnMsg);
        }

        /// <summary>
        ///   <para>エラーコードからメッセージ取得</para>
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="msg">返信メッセージ</param>
        /// <param name="title">タイトル</param>
        public static void GetErrorMsgFromCode(int code, out string msg, out string title)
        {
            // Codes are padded to four digits: 42 gives "Error_0042" and "ErrorHeader_0042", 12345
            // stays "Error_12345", and -5 becomes "Error_-0005".
            string keyError = "Error_" + code.ToString("0000");
            string keyHeader = "ErrorHeader_" + code.ToString("0000");
            msg = Data.SystemText.Get(keyError);
            title = Data.SystemText.Get(keyHeader);
        }


        /// <summary>
        ///   <para>エラーログで使う最後に表示した画面のキーをクリアする</para>
        /// </summary>
        public void ClearLastLogKey()
        {
            // The flag is reset together with the log key, so after this call IsMyPageSend is
            // false until MyPageSend runs again.
            Wizard.LocalLog.ClearLastLogKey();
            //  エラーログ送信時のフラグをクリアする
            NotMyPageSend();
        }

        //  マイページ送信フラグの保存キー
        const string mypageSendTraceFlag_Key = "mypageSendTraceFlag";

        /// <summary>
        ///   <para>フラグを立てる。</para>
        /// </summary>
        public void MyPageSend()
        {
            // PlayerPrefs keeps the value across sessions; nothing here calls PlayerPrefs.Save, so
            // when it reaches disk is left to Unity.
            PlayerPrefs.SetInt(mypageSendTraceFlag_Key, 1);
        }

        /// <summary>
        ///   <para>フラグを下ろす。</para>
        /// </summary>
        public void NotMyPageSend()
        {
            PlayerPrefs.SetInt(mypageSendTraceFlag_Key, 0);
        }

        /// <summary>
        ///   <para>フラグを確認する。</para>
        /// </summary>
        /// <returns></returns>
        public bool IsMyPageSend()
        {
            // A missing key reads as 0, and any stored value other than 1 counts as not set.
            if (PlayerPrefs.GetInt(mypageSendTraceFlag_Key) != 1)
            {
                return false;
            }
            return true;
        }

        private void BackToHome()
        {
            // Ends the current battle through GameMgr with MyPage as the next view and null for
            // the other three arguments.
            GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.MyPage, null, null, null);
        }
    }
