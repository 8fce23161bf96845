using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The holders of Data whose types the battle-rules screens define; each is replaced or refilled by the
	/// task that reads its answer.
	/// </summary>
	public partial class Data
	{
		public static AIBattleStartData AIBattleStartData = new AIBattleStartData();
		public static ReplayInfo ReplayInfo = new ReplayInfo();
	}
}
