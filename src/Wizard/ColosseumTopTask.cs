/*
 * Sends a request with empty parameters and, on success, parses the answer's data into
 * ColosseumData; derived tasks change only the API type.
 */
namespace Wizard
{
	/// <summary>The colosseum's state (round, results, decks, two-pick draft) into Data.ArenaData.ColosseumData.</summary>
	public class ColosseumTopTask : BaseTask
	{
		public ColosseumTopTask()
		{
			type = ApiType.Type.ColosseumTop;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			// Any other data shape leaves ColosseumData untouched.
			if (ResponseData["data"].IsObject)
			{
				Data.ArenaData.ColosseumData.Parse(ResponseData["data"]);
			}
			return result;
		}
	}
}
