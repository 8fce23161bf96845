/*
 * Calls the competition join API; it sends no parameters and parses nothing extra.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// コンペ大会参加
	/// </summary>
	public class CompetitionJoinTask : BaseTask
	{	
		public CompetitionJoinTask()
		{
			type = ApiType.Type.CompetitionJoin;
		}
	}
}
