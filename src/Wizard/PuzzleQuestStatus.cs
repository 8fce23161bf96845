/*
 * Progress state of a puzzle quest: none, in progress, or cleared.
 */
namespace Wizard
{
	public enum PuzzleQuestStatus
	{
		None,
		InProgress,
		Cleared
	}
}
