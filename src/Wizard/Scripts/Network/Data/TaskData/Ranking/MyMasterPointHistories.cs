using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
	/// <summary>
	/// The player's master point seasons of one format, the current season first: Rotation and
	/// Unlimited read periods.normal, Crossover periods.crossover.
	/// </summary>
	public class MyMasterPointHistories
	{
		public List<MyMasterRanking> rankingHistories = new List<MyMasterRanking>();

		public MyMasterPointHistories(JsonData data, Format format)
		{
			JsonData periods;
			JsonData list;
			string key = format == Format.Crossover ? "crossover" : "normal";
			if (data == null || !data.TryGetValue("periods", out periods) || periods == null || !periods.IsObject
				|| !periods.TryGetValue(key, out list) || list == null || !list.IsArray)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				rankingHistories.Add(new MyMasterRanking(list[i]));
			}
			rankingHistories.Sort((a, b) => b.periodNum.CompareTo(a.periodNum));
		}
	}
}
