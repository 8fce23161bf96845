namespace Wizard
{
	/// <summary>Retires from the colosseum round; the answer's state and rewards go into ColosseumData.</summary>
	public class ColosseumRetireTask : ColosseumTopTask
	{
		public ColosseumRetireTask()
		{
			type = ApiType.Type.ColosseumRetireNormalRound;
		}
	}
}
