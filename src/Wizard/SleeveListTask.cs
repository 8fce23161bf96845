/*
 * Marks each sleeve listed in the response's data array as acquired in the sleeve master manager.
 * It makes one Acquired call per element, in response order.
 */
namespace Wizard
{	
	/// <summary>
	/// スリーブ取得済みAPI
	/// </summary>
	public class SleeveListTask : BaseTask
	{
		public SleeveListTask()
		{
            type = ApiType.Type.SleeveList;
		}
		
		protected override int Parse()
		{
			int result = base.Parse ();
			if(result != (int)Result.Success)
				return result;
			
			// データ取得
			LitJson.JsonData responseData = ResponseData["data"];
			for(int ii = 0; responseData.Count > ii; ii++)
			{
				long remaining = responseData[ii]["sleeve_id"].ToLong();
				Wizard.Data.Master.SleeveMgr.Acquired(remaining);
			}
			
			return result;
		}
	}
}
