/// <summary>
/// チャット投稿
/// </summary>
using System;

namespace Wizard
{
	public partial class ChatPostTask : BaseTask
	{
		/// <summary>
		/// Set only by Parse when the response data contains "achieved_info"; otherwise it stays
		/// null or keeps its earlier value.
		/// </summary>
		public AchievedInfo AchievedInfo
		{
			get;
			private set;
		}

		public ChatPostTask(ApiType.Type apiType)
		{
			type = apiType;
		}

		/// <summary>
		/// Each call replaces any earlier Params; type and message are sent exactly as given.
		/// </summary>
		public void SetParameter(int type, string message)
		{
			ChatPostTaskParam paradata = new ChatPostTaskParam();	
			paradata.type = type;
			paradata.message = message;
			
			Params = paradata;
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}

			// An empty "data" object skips both updates, so neither AchievedInfo nor goods counts
			// change.
			if(ResponseData["data"].Count > 0)
			{
				
				if(ResponseData["data"].Keys.Contains("achieved_info"))
				{
					AchievedInfo = new AchievedInfo(ResponseData["data"]["achieved_info"]);
				}
				
				if (ResponseData["data"].Keys.Contains("reward_list"))
				{
					// The granted rewards adjust the player's held goods counts through
					// PlayerStaticData.
					PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
				}
			}


			return returnCode;
		}

		public class ChatPostTaskParam : BaseParam
		{
			public int type
			{
				get;
				set;
			}
			
			public string message
			{
				get;
				set;
			}
		}
	}
}
