namespace Wizard
{
	/// <summary>Finishes the colosseum run; the answer's state and rewards go into ColosseumData.</summary>
	public class ColosseumFinishAttachedRewardTask : ColosseumTopTask
	{
		public ColosseumFinishAttachedRewardTask()
		{
			type = ApiType.Type.ColosseumFinishAttachedReward;
		}
	}
}
