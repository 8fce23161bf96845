namespace Wizard
{
	/// <summary>
	/// The colosseum's details for its detail dialog (arena_colosseum/event_info): rounds, stages
	/// and rewards, read into Data.ArenaData.ColosseumData.
	/// </summary>
	public class ColosseumDetailTask : BaseTask
	{
		public ColosseumDetailTask()
		{
			type = ApiType.Type.ColosseumDetail;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			LitJson.JsonData data = ResponseData["data"];
			if (data.IsObject)
			{
				Data.ArenaData.ColosseumData.Parse(data);
			}
			return result;
		}
	}
}
