using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The message window of the scenario screen: the speaker's name box, the line typed out by a
	/// typewriter, the icons that ask for a tap or mark the end, and the auto-play label.
	/// </summary>
	public class ScenarioMessageWindow : MonoBehaviour
	{
		private static readonly Color MESSAGE_TEXT_COLOR = new Color(1f, 253 / 255f, 235 / 255f);
		private static readonly Color VOICELESS_NARRATION_TEXT_COLOR = new Color(200 / 255f, 200 / 255f, 176 / 255f);

		[SerializeField]
		private GameObject _nameBox;

		[SerializeField]
		private UILabel _nameLabel;

		[SerializeField]
		private UILabel _messageLabel;

		[SerializeField]
		private TypewriterEffect _messageTypewriter;

		[SerializeField]
		private GameObject _messageEndIcon;

		[SerializeField]
		private GameObject _scenarioEndIcon;

		[SerializeField]
		private UILabel _autoPlayingLabel;

		public void Init()
		{
			_nameBox.SetActive(false);
			_nameLabel.text = null;
			_messageLabel.text = null;
			SetActiveMessageEndIcon(false);
			SetActiveScenarioEndIcon(false);
			SetActiveAutoPlayingLabel(false);
		}

		/// <summary>
		/// Called when the typewriter has shown the whole line, by itself or after a tap.
		/// </summary>
		public void SetMessageTypewriterEffectFinishCallback(EventDelegate callback)
		{
			EventDelegate.Set(_messageTypewriter.onFinished, callback);
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		public void SetActiveAutoPlayingLabel(bool isActive)
		{
			_autoPlayingLabel.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// Shows the name box only for a named speaker; a voiceless narration is drawn in grey.
		/// </summary>
		public void UpdateMessageWindow(ScenarioMessageWindowData data)
		{
			var hasName = !string.IsNullOrEmpty(data.NameText);
			_nameBox.SetActive(hasName);
			_nameLabel.text = hasName ? data.NameText : null;

			_messageLabel.SetWrapText(data.MessageText);
			_messageLabel.color = (data.IsNarration && !data.HasVoice) ? VOICELESS_NARRATION_TEXT_COLOR : MESSAGE_TEXT_COLOR;
			_messageTypewriter.charsPerSecond = data.Speed;
		}

		/// <summary>
		/// Types the line from its start; an empty window has nothing to type.
		/// </summary>
		public void BeginMessageTypewriterEffect()
		{
			if (!string.IsNullOrEmpty(_messageLabel.text))
			{
				_messageTypewriter.ResetToBeginning();
			}
		}

		/// <summary>
		/// Shows the whole line at once.
		/// </summary>
		public void FinishMessageTypewriterEffect()
		{
			if (!string.IsNullOrEmpty(_messageLabel.text))
			{
				_messageTypewriter.Finish();
			}
		}

		public void SetActiveMessageEndIcon(bool isActive)
		{
			_messageEndIcon.SetActive(isActive);
		}

		public void SetActiveScenarioEndIcon(bool isActive)
		{
			_scenarioEndIcon.SetActive(isActive);
		}
	}
}
