using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// MasterDataMgr's colosseum chaos tables: a chaos battle shows the battle information of its
	/// chaos number and orders the classes as that chaos lists them.
	/// </summary>
	public partial class MasterDataMgr
	{
		/// <summary>The class ids in the order the current colosseum chaos shows them (empty: the usual order).</summary>
		public List<int> ColosseumClassInfomationOrder { get; private set; } = new List<int>();

		/// <summary>The battle information rows of the chaos (table colosseum_chaos_battle_info_N) replace the usual ones when that table exists.</summary>
		public void LoadColosseumChaosBattleInfo(int chaosNum)
		{
			List<BattleInfoMasterData> list = LoadBattleInfo("colosseum_chaos_battle_info_" + chaosNum);
			if (list.Count > 0)
			{
				_battleInfo = list;
			}
		}

		/// <summary>Rows of class_infomation_order: chaos id, class ids separated by '|'.</summary>
		public void SetColosseumClassInfomationOrder(int chaosNum)
		{
			ColosseumClassInfomationOrder = new List<int>();
			foreach (string[] row in LoadRows("class_infomation_order"))
			{
				int chaosId;
				if (row.Length > 1 && int.TryParse(row[0], out chaosId) && chaosId == chaosNum)
				{
					ColosseumClassInfomationOrder = row[1].Split('|').Select(int.Parse).ToList();
				}
			}
		}
	}
}
