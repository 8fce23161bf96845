using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Where a gift leads: for one reward (type and id), the buttons its notice shows, each with
	/// the screen it opens. A master row reads "reward_type, reward_detail_id" followed by
	/// "text id, transition key, status" for each button.
	/// </summary>
	public class GiftTransition
	{
		public class Button
		{
			public string _textId;
			public SceneTransition.TransitionData _transitionData;
		}

		public int _rewardType;
		public long _rewardDetailId;
		public List<Button> _buttons = new List<Button>();

		public GiftTransition(string[] columns)
		{
			int.TryParse(columns.Length > 0 ? columns[0] : "0", out _rewardType);
			long.TryParse(columns.Length > 1 ? columns[1] : "0", out _rewardDetailId);
			for (int i = 2; i + 1 < columns.Length; i += 3)
			{
				Button button = new Button();
				button._textId = columns[i];
				button._transitionData = new SceneTransition.TransitionData(columns[i + 1]);
				int status;
				if (i + 2 < columns.Length && int.TryParse(columns[i + 2], out status))
				{
					button._transitionData.Status = status;
				}
				_buttons.Add(button);
			}
		}
	}
}
