namespace Wizard
{
	/// <summary>
	/// What the scenario's message window shows after a step: a speaker's name and line, or a
	/// narration (voiced or not), and the typing speed in characters a second.
	/// </summary>
	public class ScenarioMessageWindowData
	{
		public string NameText { get; private set; }

		public string MessageText { get; private set; }

		public int Speed { get; private set; }

		public bool IsNarration { get; private set; }

		public bool HasVoice { get; private set; }

		public bool IsEmpty => string.IsNullOrEmpty(MessageText);

		/// <summary>
		/// Empties the window content before a new step fills it.
		/// </summary>
		public void Clear()
		{
			NameText = null;
			MessageText = null;
			Speed = 0;
			IsNarration = false;
			HasVoice = false;
		}

		public void SetName(string name)
		{
			NameText = name;
		}

		public void SetMessage(string text, int speed)
		{
			MessageText = text;
			Speed = speed;
			IsNarration = false;
		}

		/// <summary>
		/// A narration has no speaker; hasVoice tells whether it is read aloud.
		/// </summary>
		public void SetNarration(string text, int speed, bool hasVoice)
		{
			NameText = null;
			MessageText = text;
			Speed = speed;
			IsNarration = true;
			HasVoice = hasVoice;
		}
	}
}
