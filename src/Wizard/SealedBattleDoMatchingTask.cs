namespace Wizard
{
	/// <summary>
	/// Matching of a sealed arena battle (arena_sealed_battle/do_matching) with the sealed deck.
	/// </summary>
	public class SealedBattleDoMatchingTask : DoMatchingBase
	{
		public SealedBattleDoMatchingTask(int deckNo, int needInit, int log)
		{
			type = ApiType.Type.ArenaSealedBattleDoMatching;
			SetParameter(deckNo, needInit, log, false);
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}
			SettingDoMatchingData();
			return returnCode;
		}
	}
}
