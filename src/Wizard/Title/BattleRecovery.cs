/*
 * Decides during title setup whether an interrupted battle is resumed or abandoned, using the
 * loaded recovery status and the recovery files on disk. Network recovery with status 1, and solo
 * recovery, ask the player in a confirm dialog. Status 2 is retired without asking, and a retired
 * boss rush battle shows an error dialog instead. Resuming sets UIManager.isBattleRecovery and
 * finishes the step. Retiring aborts on the server, clears recovery state and files, then runs
 * SoftwareReset. MasterInitializer and NextSceneSwitcher later read isBattleRecovery and
 * SingleBattleRecoveryContentsCreator.
 */
using Wizard;
using Wizard.AutoTest;

namespace Wizard.Title
{
    /// <summary>
    /// バトルリカバリ（承認/拒否ダイアログ表示『まで』）
    /// </summary>
    public class BattleRecovery : ITitleProc
    {
        /// <summary>
        /// Error code shown through ErrorDialog when the recovery file reports a boss rush battle
        /// that was already retired.
        /// </summary>
        private const int BOSS_RUSH_RETIRED_ON_DISCONNECT_ERROR = 5704;
        public bool IsFinished { get; private set; }
        /// <summary>
        /// Set only when the confirm dialog is closed without choosing a button; GameSetup then
        /// stops the whole setup sequence.
        /// </summary>
        public bool IsCanceled { get; private set; }
        /// <summary>
        /// Created only when the player chooses to resume a solo battle, and null otherwise;
        /// NextSceneSwitcher treats null as nothing to rebuild.
        /// </summary>
        public Wizard.BattleMgr.RecoverySingleBattleMgrContentsCreator SingleBattleRecoveryContentsCreator { get; private set; }

        /// <summary>
        /// IsFinished is set synchronously only when there is nothing to recover; otherwise
        /// completion comes later from a dialog or network callback, and retire paths never set it
        /// because they reset instead.
        /// </summary>
        public void Start()
        {
            // ネットワーク対戦のリカバリ
            if (Data.Load.data.BattleRecoveryStatus == 1)
            {
                // An AI network file counts only if its setup section has a nonzero
                // opening_start_time, with 0 used when the key is missing. When status is 1 but
                // neither file qualifies, execution falls through to the solo check below.
                if (Battle.Recovery.RecoveryRecordManagerBase.IsExistsNetworkRecoveryFile()
                    || (Battle.Recovery.RecoveryRecordManagerBase.IsExistsAINetworkRecoveryFile()
                        && Battle.Recovery.RecoveryOperationInfo.ReadRecoveryFile(Battle.Recovery.OperationRecorderBase.RecordDirectoryPath + "recovery_ai_network.json")["setup"].ToLongOrDefault("opening_start_time", 0) != 0L))
                {
                    // Button 1 fetches recovery data from the server before resuming; button 2
                    // retires the battle.
                    DialogBase dialog = this.CreateRecoveryConfirmDialog();
                    dialog.onPushButton1 = StartGetRecoveryData;
                    dialog.onPushButton2 = RecoveryRetire;
                    dialog.onCloseWithoutSelect = () => IsCanceled = true;
                    return;
                }
            }

            // サーバーに切断フラグが立っていた時のリカバリ
            if (Data.Load.data.BattleRecoveryStatus == 2)
            {
                // Status 2 goes straight to the retire path with no dialog.
                RecoveryRetire();
                return;
            }

            // 一人バトルのリカバリ
            if (Battle.Recovery.RecoveryRecordManagerBase.IsExistsSingleRecoveryFile())
            {
                // Checked before any dialog is built, so a retired boss rush battle is never
                // offered for resumption.
                if (Battle.Recovery.RecoveryRecordManagerBase.IsBossRushBattleRetired())
                {
                    FinishRetiredBossRushBattle();
                    return;
                }

                DialogBase dialog = this.CreateRecoveryConfirmDialog();
                dialog.onPushButton1 = () =>
                {
                    // Creating the creator here is what marks a solo resumption for
                    // MasterInitializer and NextSceneSwitcher.
                    SingleBattleRecoveryContentsCreator = new Wizard.BattleMgr.RecoverySingleBattleMgrContentsCreator();
                    Recovery();
                };
                dialog.onPushButton2 = SingleRecoveryRetire;
                dialog.onCloseWithoutSelect = () => IsCanceled = true;
                return;
            }

            // Nothing to recover: leftover recovery files are removed and the recovery flag
            // cleared before the step finishes.
            Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
            UIManager.GetInstance().isBattleRecovery = false;

            IsFinished = true;
        }

        // 承諾/戦いに戻るダイアログ生成
        private DialogBase CreateRecoveryConfirmDialog()
        {
            SystemText systemText = Data.SystemText;
            // Only the text, buttons and sub text are set up here; the caller assigns the button
            // callbacks afterwards.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetText(systemText.Get("Title_0019"), false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Title_0020"), systemText.Get("Title_0021"), null);

            UnityEngine.GameObject subTextObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/layoutParts/Dialog/DialogSubText")) as UnityEngine.GameObject;
            dialog.SetObj(subTextObject);
            subTextObject.GetComponent<DialogSubText>().SetSubText(systemText.Get("Title_0035"));

            return dialog;
        }

        private void StartGetRecoveryData()
        {
            RecoveryTask task = new RecoveryTask();
            task.SetParameter();
            // The callback ignores the result code r and calls Recovery whenever the connection
            // invokes it.
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode r) => { Recovery(); }, null, null, true, false, true, true));
        }

        private void RecoveryRetire()
        {
            AbortRecoveryTask task = new AbortRecoveryTask();
            task.SetParameter();
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode r) => { CompleteRecoveryCancel(); }, null, null, true, false, true, true));
        }

        private void SingleRecoveryRetire()
        {
            AbortSoloPlayRecoveryTask task = new AbortSoloPlayRecoveryTask();
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) => { CompleteRecoveryCancel(); }, null, null, true, false, true, true));
        }

        private void FinishRetiredBossRushBattle()
        {
            AbortSoloPlayRecoveryTask task = new AbortSoloPlayRecoveryTask();
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) =>
            {
                // Same cleanup as CompleteRecoveryCancel, except that the reset waits for the
                // player to press the error dialog's button.
                Data.Load.data.InitRecoveryStatus();
                UIManager.GetInstance().isBattleRecovery = false;
                Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
                var dialog = ErrorDialog.Dialog.Create(BOSS_RUSH_RETIRED_ON_DISCONNECT_ERROR);
                dialog.SetButtonDelegate(() => SoftwareReset.exec(null, false), null, null, null);
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            }, null, null, true, false, true, true));
        }

        /// <summary>
        /// Clears the stored status but keeps the recovery files, because later steps read them to
        /// rebuild the battle.
        /// </summary>
        private void Recovery()
        {
            Data.Load.data.InitRecoveryStatus();
            UIManager.GetInstance().isBattleRecovery = true;
            IsFinished = true;
        }

        /// <summary>
        /// The status, flag and files are cleared before SoftwareReset, so the restarted title
        /// sequence does not find these files again.
        /// </summary>
        private void CompleteRecoveryCancel()
        {
            Data.Load.data.InitRecoveryStatus();
            UIManager.GetInstance().isBattleRecovery = false;
            Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
            SoftwareReset.exec(null, false);
        }
    }
}
