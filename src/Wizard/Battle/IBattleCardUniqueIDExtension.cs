/*
 * Extension helpers for battle card ids: comparing two ids, and naming an id by its side and
 * index.
 */
namespace Wizard.Battle
{
	public static class IBattleCardUniqueIDExtension
	{
		public static bool EquelsID(this IBattleCardUniqueID lhs, IBattleCardUniqueID rhs)
		{
			if (lhs == null || rhs == null)
			{
				return false;
			}
			return lhs.IsPlayer == rhs.IsPlayer &&
				   lhs.Index == rhs.Index;
		}
		public static string GetName(this IBattleCardUniqueID cardId)
		{
			// A player card with index 3 gives "p3"; an enemy card with index 3 gives "e3".
			return (cardId.IsPlayer ? "p" : "e") + cardId.Index;
		}
	}
}
