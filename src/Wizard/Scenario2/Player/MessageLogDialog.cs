/*
 * Collects log entries during playback and shows them in a close-only dialog on request.
 * AddLogData keeps at most one entry per command index. Open places a content prefab inside a new
 * dialog and calls finishCallback when it is closed by its button or without a selection.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
// using Wizard.Dialog.Close;
namespace Wizard.Scenario2.Player
{
    public class MessageLogDialog : MonoBehaviour
    {
        /// <summary>
        /// Kept in the order entries were added; the content view shows them in this order.
        /// </summary>
        readonly List<IMessageLogData> _logDatas = new List<IMessageLogData>();

        [SerializeField]
        MessageLogDialogContent _dialogContentPrefab = default!;

        public void Open(bool canPlayVoice, System.Action<string>? voicePlayFunc, System.Action? finishCallback)
        {
            var content = NGUITools.AddChild(gameObject, _dialogContentPrefab.gameObject).GetComponent<MessageLogDialogContent>();
            // Passes this list itself, so the content reads the entries held at the time it builds
            // its plates.
            content.Init(_logDatas, canPlayVoice, voicePlayFunc);

            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("Scenario_0002"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.SetObj(content.gameObject);

            dialog.onPushButton1 += () =>
            {
                finishCallback.Call();
            };

            dialog.onCloseWithoutSelect += () =>
            {
                finishCallback.Call();
            };
        }

        public void AddLogData(IMessageLogData data)
        {
            // An entry whose CommandIndex is already present is dropped; since every
            // SummaryLogData uses int.MinValue, only the first summary is kept.
            if (!_logDatas.All(x => x.CommandIndex != data.CommandIndex))
            {
                return;
            }

            _logDatas.Add(data);
        }
    }
}
