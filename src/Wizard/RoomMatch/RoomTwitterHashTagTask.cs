using LitJson;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// The hashtag (and the campaign line, if any) that a room's invitation text for social
	/// posts carries.
	/// </summary>
	public class RoomTwitterHashTagTask : BaseTask
	{
		public string HashTag { get; private set; } = "";

		public string CampaignText { get; private set; } = "";

		public RoomTwitterHashTagTask()
		{
			type = ApiType.Type.RoomGetHashTag;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eERRCODE_SUCCESS)
			{
				return ret;
			}
			JsonData data = ResponseData[data_str];
			HashTag = data.GetValueOrDefault("hash_tag", "");
			CampaignText = data.GetValueOrDefault("campaign_text", "");
			return ret;
		}
	}
}
