/*
 * Coordinates the scenario UI after each batch of executed commands. If any command carries choice
 * data, ProcessAfterCommandExecution opens a choice window and logs the picked choice once that
 * window ends. Otherwise it updates the message window from the first command with window data and
 * appends the first available log entry. IsActiveChoiceWindow and the start and end events follow
 * the choice window's lifetime. Init should run before the first batch so the message window has
 * its default typewriter speed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// UI全体の管理を行う
    /// </summary>
    public class UiManager : MonoBehaviour
    {
        [SerializeField]
        private NormalUi _normalUi;

        [SerializeField]
        private MovieUi _movieUi;

        public event Action OnStartChoiceWindow;
        public event Action<ChoiceData> OnEndChoiceWindow;

        public NormalUi NormalUi => _normalUi;
        public MovieUi MovieUi => _movieUi;
        public bool IsActiveChoiceWindow { get; private set; }
        private MessageWindow MessageWindow => _normalUi.MessageWindow;
        private MessageLogDialog MessageLogDialog => _normalUi.MessageLogDialog;

        private void Awake()
        {
            // The movie UI starts hidden.
            _movieUi.gameObject.SetActive(false);
        }

        public void Init(int defaultTypewriterSpeed, SummaryLogData summaryLogData)
        {
            MessageWindow.Init(defaultTypewriterSpeed);

            // A null summary simply adds no initial log entry.
            if (summaryLogData != null)
            {
                MessageLogDialog.AddLogData(summaryLogData);
            }
        }

        public void ProcessAfterCommandExecution(IReadOnlyList<ICommand> commands, bool isSkip)
        {
            //選択肢の表示処理
            var choiceDatas = commands
                .Where(x => x.ChoiceData != null)
                .Select(x => x.ChoiceData)
                .ToArray();

            //選択肢が存在する場合はウィンドウを開く
            if (choiceDatas.Any())
            {
                OpenChoiceWindow(choiceDatas)
                    .OnEndWindow += chosenIndex => AddChoiceLogData(commands, chosenIndex);
                return;
            }

            //メッセージウィンドウを更新する
            UpdateMessageWindow(commands, isSkip);

            //ログへの追加を行う
            AddMessageLogData(commands);
        }

        public void ProcessBeforeSkip()
        {
            MessageWindow.FinishTypewriter();
        }

        private void UpdateMessageWindow(IReadOnlyList<ICommand> commands, bool isSkip)
        {
            var messageWindowData = commands
                .Select(x => x.MessageWindowData)
                .FirstOrDefault(x => x != null);

            // A batch with no window data blanks the window with EMPTY_DATA instead of keeping the
            // previous message.
            MessageWindow.SetData(messageWindowData ?? MessageWindow.EMPTY_DATA);
            MessageWindow.StartTypewriter();

            // While skipping, the reveal is started and then finished at once, so the full text
            // shows immediately.
            if (isSkip)
            {
                MessageWindow.FinishTypewriter();
            }
        }

        private ChoiceWindow OpenChoiceWindow(IReadOnlyList<ChoiceData> choiceDatas)
        {
            IsActiveChoiceWindow = true;
            OnStartChoiceWindow.Call();

            var window = _normalUi.OpenChoiceWindow(choiceDatas);
            window.OnEndWindow += chosenIndex =>
            {
                IsActiveChoiceWindow = false;
                // chosenIndex indexes choiceDatas: with choices [A, B] and index 1, B is reported.
                OnEndChoiceWindow.Call(choiceDatas[chosenIndex]);
            };

            return window;
        }

        private void AddMessageLogData(IReadOnlyList<ICommand> commands)
        {
            var messageLogData = commands
                .Select(x => x.MessageLogData)
                .FirstOrDefault(x => x != null);

            //メッセージログを更新しない場合もある
            if (messageLogData == null)
            {
                return;
            }

            //ボイス再生のIDはコマンドオブジェクトから直接渡ってくるので一旦ここでセットする
            if (messageLogData is MessageLogData messageLog)
            {
                messageLog.VoiceId = commands
                    .Select(x => x.MessageLogVoiceId)
                    .FirstOrDefault(x => x != null);
            }

            MessageLogDialog.AddLogData(messageLogData);
        }

        private void AddChoiceLogData(IReadOnlyList<ICommand> commands, int chosenIndex)
        {
            var choiceLogCommands = commands
                .Where(x => x.ChoiceLogText != null)
                .ToArray();

            // The chosen index is applied to the commands with choice log text. This requires them
            // to line up one-to-one, in order, with the commands that carried choice data.
            var chosonCommand = choiceLogCommands[chosenIndex];

            var choiceTexts = choiceLogCommands
                .Select(x => x.ChoiceLogText)
                .ToArray();

            // The entry stores the chosen command's Index along with all choice texts in command
            // order.
            var choiceLogData = new ChoiceLogData(chosonCommand.Index, choiceTexts, chosenIndex);

            MessageLogDialog.AddLogData(choiceLogData);
        }
    }
}
