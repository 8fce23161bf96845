namespace Wizard
{
	/// <summary>
	/// ミッション取得: the player's missions and achievements (mission/info), kept in
	/// Data.MissionInfo for the mission screen.
	/// </summary>
	public class MissionInfoTask : BaseTask
	{
		public MissionInfoTask()
		{
			type = ApiType.Type.MissionInfo;
		}

		public void SetParameter()
		{
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eErrorCode.NORMAL)
			{
				return ret;
			}
			Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);
			return ret;
		}
	}
}
