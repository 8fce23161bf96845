/*
 * Sends the user's birth value to the server. On success it stores the header server time together
 * with the local realtime clock on CreateItemList statics.
 */
namespace Cute
{
	public class UpdateBirthTask : NetworkTask
	{
		/// <summary>
		/// Picks the API path that Url appends to the application server URL.
		/// </summary>
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.BirthUpdate;

		public override string Url { get { return string.Format ("{0}{1}", CustomPreference.GetApplicationServerURL (), CuteNetworkDefine.ApiUrlList [apiType]); } }

		class UpdateBirthPostParams : PostParams
		{
			public string birth = "";
		}

		public void SetParameter (string birth)
		{
			UpdateBirthPostParams p = new UpdateBirthPostParams ();
			// The birth string is sent as given, without any formatting here.
			p.birth = birth;

			this.Params = p;
		}

		protected override int Parse ()
		{
			int resultCode = base.Parse ();
			if (resultCode != 1)
			{
				return resultCode;
			}

			// Stores the header servertime together with realtimeSinceStartup, so the two values
			// form a pair taken at the same moment.
			CreateItemList.BirthDayUpdateServerTime = this.ResponseData ["data_headers"]["servertime"].ToInt();
			CreateItemList.BirthDayUpdateRealTime = UnityEngine.Time.realtimeSinceStartup;
			return resultCode;
		}
	}
}
