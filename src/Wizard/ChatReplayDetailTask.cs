/*
 * Requests the replay detail for one chat message: the caller picks the API type, SetParameter
 * sends the message id, and a successful Parse stores the result in the shared
 * Data.ReplayBattleInfo rather than on the task.
 */
using System;

namespace Wizard
{
	public class ChatReplayDetailTask : BaseTask
	{
		public ChatReplayDetailTask(ApiType.Type apiType)
		{
			type = apiType;
		}

		public void SetParameter(int messageId)
		{
			ChatReplayDetailTaskParam paradata = new ChatReplayDetailTaskParam();
			paradata.message_id = messageId;
			
			Params = paradata;
		}

		protected override int Parse ()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success) {
				return returnCode;
			}

			// Replaces any replay loaded earlier; the whole "data" object goes to
			// ReplayDetailInfo.
			Data.ReplayBattleInfo = new ReplayDetailInfo(ResponseData["data"]);

			return returnCode;
		}
		
		public class ChatReplayDetailTaskParam : BaseParam
		{
			public int message_id {
				get;
				set;
			}
		}
	}
}
