/*
 * Carries the header data plus an AI battle start detail, which the constructor creates so it is
 * not null.
 */
namespace Wizard
{
	public class AIBattleStartData : HeaderData
	{
		public int TurnState = -1;

		public AIBattleStartDetail Data;

		public AIBattleStartData()
		{
			Data = new AIBattleStartDetail();
		}
	}
}
