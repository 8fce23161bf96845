/*
 * Calls the competition period check API with no parameters and no parsing beyond BaseTask.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// コンペ開催期間確認
	/// </summary>
	public class CompetitionCheckPeriodTask : BaseTask
	{	
		public CompetitionCheckPeriodTask()
		{
			type = ApiType.Type.CompetitionCheckPeriod;
		}
	}
}
