using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The quests open now (quest/info): the opponents of the quest selection ({quest_list: [...]},
	/// each as QuestOpponentData reads it), the boss rush's state (boss_rush_info) and the hidden boss a won boss
	/// rush opened (hidden_boss_info, as bossrush/start_hidden_boss_battle names it), each if offered.
	/// </summary>
	public class QuestInfoTask : BaseTask
	{
		public List<QuestOpponentData> QuestList { get; private set; } = new List<QuestOpponentData>();

		public BossRushInfo BossRushInfo { get; private set; }

		public SecretBossInfo SecretBossInfo { get; private set; }

		public QuestInfoTask()
		{
			this.type = ApiType.Type.QuestInfo;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}
			var data = this.ResponseData["data"];
			if (data.Keys.Contains("quest_list"))
			{
				for (int i = 0; i < data["quest_list"].Count; i++)
				{
					QuestList.Add(new QuestOpponentData(data["quest_list"][i]));
				}
			}
			if (data.Keys.Contains("boss_rush_info"))
			{
				BossRushInfo = new BossRushInfo(data["boss_rush_info"]);
			}
			if (data.Keys.Contains("hidden_boss_info"))
			{
				SecretBossInfo = new SecretBossInfo(data["hidden_boss_info"]);
			}
			return ret;
		}
	}
}
