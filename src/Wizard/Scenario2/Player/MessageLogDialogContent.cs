/*
 * Fills a scroll view with one plate per log entry and scrolls to the newest entry. Each plate
 * gets its data and the voice settings, and every plate except the last shows its divider line.
 */
#nullable enable
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class MessageLogDialogContent : MonoBehaviour
    {
        [SerializeField]
        SimpleScrollViewUI _scrollView = default!;

        IReadOnlyList<IMessageLogData> _logDatas = default!;
        bool _canPlayVoice;
        System.Action<string>? _voicePlayFunc;

        public void Init(IReadOnlyList<IMessageLogData> logDatas,  bool canPlayVoice, System.Action<string>? voicePlayFunc)
        {
            var plateCount = logDatas.Count;
            // With no entries, it returns before storing anything or creating the scroll view,
            // leaving it empty.
            if (plateCount == 0)
            {
                return;
            }

            _logDatas = logDatas;
            _canPlayVoice = canPlayVoice;
            _voicePlayFunc = voicePlayFunc;

            _scrollView.CreateScrollView(plateCount, OnInitPlate);
            // Jumps without animation so the last entry sits at the bottom of the view.
            _scrollView.MovePlateByIndex(plateCount - 1, SimpleScrollViewUI.VerticalMovement.Bottom, false);
        }

        void OnInitPlate(int index, GameObject plateObject)
        {
            var plate = plateObject.GetComponent<MessageLogPlate>();
            var data = _logDatas[index];
            plate.SetData(data, _canPlayVoice, _voicePlayFunc);
            // The divider line is hidden on the last plate only.
            plate.SetLineActive(index != _logDatas.Count - 1);
        }
    }
}
