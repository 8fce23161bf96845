/*
 * Holds the regular scenario screen's controls. It turns clicks on the reading collider and the
 * menu, log and skip buttons into events, exposes the message window and the log dialog, and
 * spawns choice windows from a prefab. SetCustomizedActive shows or hides the three buttons and
 * the message window together, while the reading collider stays untouched.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class NormalUi : MonoBehaviour
    {
        public event Action OnClickReadingCollider;
        public event Action OnClickMenuButton;
        public event Action OnClickLogButton;
        public event Action OnClickSkipButton;

        [SerializeField]
        private BoxCollider _readingCollider;

        [SerializeField]
        private UIButton _menuButton;

        [SerializeField]
        private UIButton _logButton;

        [SerializeField]
        private UIButton _skipButton;

        [SerializeField]
        private MessageWindow _messageWindow;

        [SerializeField]
        private ChoiceWindow _choiceWindowPrefab;

        [SerializeField]
        private MessageLogDialog _messageLogDialog;

        public MessageWindow MessageWindow => _messageWindow;
        public MessageLogDialog MessageLogDialog => _messageLogDialog;

        private void Awake()
        {
            // The reading collider is a plain BoxCollider rather than a UIButton, so its click
            // comes through UIEventListener. Assigning onClick replaces any earlier listener.
            UIEventListener.Get(_readingCollider.gameObject).onClick = _ => OnClickReadingCollider.Call();
#pragma warning disable CS0618
            EventDelegate.Set(_menuButton.onClick, () => OnClickMenuButton.Call());
            EventDelegate.Set(_logButton.onClick, () => OnClickLogButton.Call());
            EventDelegate.Set(_skipButton.onClick, () => OnClickSkipButton.Call());
#pragma warning restore CS0618
        }

        public void SetCustomizedActive(bool isActive)
        {
            _menuButton.gameObject.SetActive(isActive);
            _logButton.gameObject.SetActive(isActive);
            _skipButton.gameObject.SetActive(isActive);
            _messageWindow.SetCustomizedActive(isActive);
        }

        public ChoiceWindow OpenChoiceWindow(IReadOnlyList<ChoiceData> choiceDatas)
        {
            // Each call adds a new instance of the prefab as a child of this object. It returns
            // the window already opened with the given choices, so the caller can subscribe to its
            // OnEndWindow event.
            var window = NGUITools.AddChild(gameObject, _choiceWindowPrefab.gameObject).GetComponent<ChoiceWindow>();
            window.Open(choiceDatas);
            return window;
        }
    }
}
