namespace Wizard
{
	/// <summary>
	/// Tells the server that a quest stage's battle starts (with the extra deck schedule the stage
	/// plays, 0 for none); the answer may carry the mission parameters the battle tracks. The puzzle
	/// flag chooses the puzzle endpoint, as QuestFinishTask does.
	/// </summary>
	public class QuestStartTask : BaseTask
	{
		public class QuestStartTaskParam : BaseParam
		{
			public int quest_stage_id;
			public int extra_deck_schedule_id;
		}

		public QuestStartTask(bool isPuzzle = false)
		{
			this.type = isPuzzle ? ApiType.Type.QuestPuzzleStart : ApiType.Type.QuestStart;
		}

		public void SetParameter(int questStageId, int extraDeckScheduleId)
		{
			QuestStartTaskParam param = new QuestStartTaskParam();
			param.quest_stage_id = questStageId;
			param.extra_deck_schedule_id = extraDeckScheduleId;
			this.Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}
			// "mission_parameter" is optional; without it the mission information is left as it is.
			if (this.ResponseData["data"].Keys.Contains("mission_parameter"))
			{
				GameMgr.GetIns().GetDataMgr().SetMissionNecessaryInformation(this.ResponseData["data"]["mission_parameter"]);
			}
			return ret;
		}
	}
}
