/*
 * Cancels all friend applications using an empty parameter object; SetParameter only assigns that
 * object to Params, and Parse returns the base result.
 */
using LitJson;
using System;

namespace Wizard
{
	public class FriendApplyCancelAllTask : BaseTask
	{
		public class FriendApplyCancelAllTaskParam : BaseParam
		{
		}

		public FriendApplyCancelAllTask()
		{
			type = ApiType.Type.FriendApplyCancelAll;
		}

		public void SetParameter()
		{
			FriendApplyCancelAllTaskParam parameter = new FriendApplyCancelAllTaskParam();
			Params = parameter;
		}

		protected override int Parse()
		{
			return base.Parse();
		}
	}
}
