using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// One row of the battle log's information tables (Master/battle_info, Master/fusion_battle_info):
	/// tab separated priority, side (0 both, 1 player, 2 opponent), the clan ids it shows for ('|'
	/// separated, "0" for a neutral leader), desc text key, condition, value, card list target and card list desc key.
	/// </summary>
	public class BattleInfoMasterData
	{
		public const int SIDE_BOTH = 0;
		public const int SIDE_PLAYER = 1;
		public const int SIDE_ENEMY = 2;

		public int Priority;
		public int Side;
		public List<string> ClanIdList = new List<string>();
		public string Desc = string.Empty;
		public string Condition = string.Empty;
		public string Value = string.Empty;
		public string CardListTarget = string.Empty;
		public string CardListDesc = string.Empty;

		public BattleInfoMasterData(string[] row)
		{
			int.TryParse(Column(row, 0), out Priority);
			int.TryParse(Column(row, 1), out Side);
			foreach (string id in Column(row, 2).Split('|'))
			{
				if (id.Length > 0)
				{
					ClanIdList.Add(id);
				}
			}
			Desc = Column(row, 3);
			Condition = Column(row, 4);
			Value = Column(row, 5);
			CardListTarget = Column(row, 6);
			CardListDesc = Column(row, 7);
		}

		public bool IsForSide(bool isPlayer)
		{
			return Side == SIDE_BOTH || Side == (isPlayer ? SIDE_PLAYER : SIDE_ENEMY);
		}

		private static string Column(string[] row, int index)
		{
			return index < row.Length ? row[index].Trim() : string.Empty;
		}
	}
}
