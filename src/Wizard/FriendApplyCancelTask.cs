/*
 * Cancels one friend application identified by apply_id; the request holds only that id and the
 * response needs no handling beyond the base parse.
 */
using LitJson;
using System;

namespace Wizard
{
	public class FriendApplyCancelTask : BaseTask
	{
		public class FriendApplyCancelTaskParam : BaseParam
		{
			public int apply_id;
		}

		public FriendApplyCancelTask()
		{
			type = ApiType.Type.FriendApplyCancel;
		}

		public void SetParameter(int apply_id)
		{
			FriendApplyCancelTaskParam friendApplyCancelTaskParam = new FriendApplyCancelTaskParam();
			friendApplyCancelTaskParam.apply_id = apply_id;
			Params = friendApplyCancelTaskParam;
		}

		protected override int Parse()
		{
			return base.Parse();
		}
	}
}
