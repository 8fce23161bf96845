/*
 * Reports the end of a competition battle to the rank-match or normal finish endpoint, chosen from
 * the shared flag at construction. The result lives in Data.CompetitionBattleFinish: cleared in
 * the constructor, created empty once the error check passes, then filled by the shared
 * battle-finish processing plus the champion flag.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コンペ戦終了API
	/// </summary>
	public class CompetitionBattleFinishTask : FinishTaskBase
	{
		public CompetitionBattleFinishTask()
		{
			// コンペの公開中状態か
			type = Data.ArenaData.CompetitionData.IsRankMatching ? ApiType.Type.CompetitionBattleFinishRankMatch : ApiType.Type.CompetitionBattleFinish;
			// Callers see null here until a parse gets past the effective-error check.
			Data.CompetitionBattleFinish = null;
		}
	
		protected override int Parse()
		{
			int returnCode = base.Parse();

			if(IsEffectiveErrorCode(returnCode))
			{
				return returnCode;
			}

			Data.CompetitionBattleFinish = new CompetitionBattleFinish();
			// With no response data the empty result object is kept as the result.
			if( !IsResponseDataExist(ResponseData) )
			{
				return returnCode;
			}

			CompetitionBattleFinishDetail resultDetail = Data.CompetitionBattleFinish.DetailData;
			
			// 戦績レスポンスの共通処理
			var resultResponsProcessing = new BattleFinishResponsProcessing();
			// Shared processing fills resultDetail first; is_champion is read afterward and
			// defaults to false when absent.
			resultResponsProcessing.Processing(ResponseData, resultDetail);
				
			// 結果レスポンスのみの処理
			resultDetail.IsChampion = ResponseData[data_str].GetValueOrDefault("is_champion", false);

			return returnCode;
		}
		
	}
}
