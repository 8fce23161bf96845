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

		/// <summary>A master row type that reads itself from its columns.</summary>
		public interface ReadFromCsv
		{
			void ReadCsvColumns(string[] columns);
		}

		/// <summary>The rows of a master table, each read by its type.</summary>
		public List<T> ReadCsv<T>(string name) where T : ReadFromCsv, new()
		{
			var list = new List<T>();
			foreach (string[] row in LoadRows(name))
			{
				T item = new T();
				item.ReadCsvColumns(row);
				list.Add(item);
			}
			return list;
		}

		/// <summary>Rows of class_infomation_order: chaos id, class ids separated by '|'.</summary>
		public void SetColosseumClassInfomationOrder(int chaosNum)
		{
			ClassInfomationOrder order = ReadCsv<ClassInfomationOrder>("class_infomation_order").LastOrDefault(x => x.ChaosId == chaosNum);
			ColosseumClassInfomationOrder = order != null ? order.ClassIds : new List<int>();
		}
	}
}
