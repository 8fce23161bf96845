/// <summary>
/// Steps of the user's tutorial (Data.Load.data._userTutorial.TutorialStep) that the home checks.
/// </summary>
public enum eUserTutorial
{
	/// <summary>The step where the first card pack is bought in the shop.</summary>
	GET_1CARD_REACHED = 41,
}
