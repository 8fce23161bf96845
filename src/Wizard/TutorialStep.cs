namespace Wizard
{
	/// <summary>
	/// Steps of the user's tutorial (Data.Load.data._userTutorial.TutorialStep) that the shop checks.
	/// </summary>
	public enum TutorialStep
	{
		/// <summary>The shop purchase tutorial: the pack page is opened to buy the first pack.</summary>
		PACK_BANNER_OPEN = 41,
	}
}
