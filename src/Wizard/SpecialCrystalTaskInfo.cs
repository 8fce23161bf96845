/*
 * Fetches special crystal info and, on a successful response, passes the whole response to the
 * cached user crystal count for parsing.
 */
using LitJson;
using System;

namespace Wizard
{
	public class SpecialCrystalTaskInfo : BaseTask
	{
		public SpecialCrystalTaskInfo ()
		{
			type = ApiType.Type.SpecialCrystalInfo;
        }

		protected override int Parse()
		{
			int ret = base.Parse();
			if(ret != eErrorCode.NORMAL)
				return ret;

		    Data.Load.data._userCrystalCount.ParseSpecialCrystal(ResponseData);

            return ret;
        }
	}
}
