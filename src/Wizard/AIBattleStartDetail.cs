/*
 * Describes an AI battle start: an AI id plus self and opponent info, each holding a dictionary of
 * loosely typed values keyed by string.
 */
using System.Collections.Generic;

namespace Wizard
{
	public class AIBattleStartDetail
	{
		public class UserInfo
		{
			public Dictionary<string, object> DataDictionary;

			public UserInfo()
			{
				DataDictionary = new Dictionary<string, object>();
			}
		}

		public int AIid;

		public UserInfo SelfInfo;

		public UserInfo OppoInfo;

		public AIBattleStartDetail()
		{
			SelfInfo = new UserInfo();
			OppoInfo = new UserInfo();
		}
	}
}
