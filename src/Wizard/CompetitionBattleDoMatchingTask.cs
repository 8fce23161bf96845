/*
 * Starts competition battle matching, picking the rank-match endpoint when the shared competition
 * data already flags rank matching, and raising that flag after a response whose matching state is
 * 3012.
 */
using System;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コンペ戦マッチングAPI
	/// </summary>
	public class CompetitionBattleDoMatchingTask : DoMatchingBase
	{
		public CompetitionBattleDoMatchingTask(int deckNo, int needInit, int log)
		{
			// コンペの公開中状態か
			type = Data.ArenaData.CompetitionData.IsRankMatching ? ApiType.Type.CompetitionBattleDoMatchingRankMatch : ApiType.Type.CompetitionBattleDoMatching;
			SetParameter(deckNo, needInit, log, false);
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}

			// The state check below reads Data.DoMatchingDetail only after this call has run.
			SettingDoMatchingData();

			// 公開中状態がサーバー側に反映されていたらフラグをセット
			if (Data.DoMatchingDetail.data.matchingState == 3012)
			{
				// The flag is only raised here, never cleared, so matching and finish tasks built
				// afterwards choose the rank-match API types.
				Data.ArenaData.CompetitionData.IsRankMatching = true;
			}

			return returnCode;
		}
	}
}
