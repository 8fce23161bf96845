using LitJson;

namespace Wizard
{
	/// <summary>
	/// The boss rush as its quest button shows it: open or not, never tried, all challenges done,
	/// and whether a deck is registered for the run.
	/// </summary>
	public class BossRushInfo
	{
		public bool IsBossRushUnlocked { get; private set; }
		public bool IsFirstChallenge { get; private set; }
		public bool IsAllChallengeFinished { get; private set; }
		public bool IsDeckRegistered { get; private set; }

		/// <summary>
		/// From {is_unlocked, is_first_challenge, is_all_challenge_finished, is_deck_registered}.
		/// </summary>
		public BossRushInfo(JsonData data)
		{
			IsBossRushUnlocked = data.GetValueOrDefault("is_unlocked", false);
			IsFirstChallenge = data.GetValueOrDefault("is_first_challenge", false);
			IsAllChallengeFinished = data.GetValueOrDefault("is_all_challenge_finished", false);
			IsDeckRegistered = data.GetValueOrDefault("is_deck_registered", false);
		}
	}
}
