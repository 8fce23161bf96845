using LitJson;

namespace Wizard
{
	/// <summary>
	/// The colosseum now (arena_colosseum/get_fee_info): its period, round, entry fees and the
	/// player's entry, read into Data.ArenaData.ColosseumData. The home answer carries the same
	/// colosseum_info and is read the same way.
	/// </summary>
	public class ColosseumEntryInfoTask : BaseTask
	{
		private const string KEY_COLOSSEUM_INFO = "colosseum_info";

		public ColosseumEntryInfoTask()
		{
			type = ApiType.Type.ColosseumEntryInfo;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			SetColosseumInfo(ResponseData);
			return result;
		}

		/// <summary>
		/// Reads data.colosseum_info of an answer; an answer without it means no colosseum is
		/// being held.
		/// </summary>
		public static void SetColosseumInfo(JsonData response)
		{
			ArenaColosseum colosseum = Data.ArenaData.ColosseumData;
			JsonData data, info;
			if (response != null && response.TryGetValue("data", out data) && data != null && data.IsObject
				&& data.TryGetValue(KEY_COLOSSEUM_INFO, out info) && info != null && info.IsObject)
			{
				colosseum.Parse(info);
			}
			else
			{
				colosseum.IsColosseumPeriod = false;
			}
		}
	}
}
