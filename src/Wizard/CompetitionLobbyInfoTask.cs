/*
 * Loads competition lobby info, building Data from the "data" section plus an ArenaCompetition
 * made from the whole response.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// コンペ大会情報API
	/// </summary>
	public class CompetitionLobbyInfoTask : BaseTask
	{
		/// <summary>
		/// Inside this class the name Data refers to this property.
		/// </summary>
		public CompetitionLobbyData Data
		{ 
			get; 
			private set; 
		}

		public CompetitionLobbyInfoTask()
		{
			type = ApiType.Type.CompetitionLobbyInfo;
		}
		
		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}

			Data = new CompetitionLobbyData(ResponseData["data"], new ArenaCompetition(ResponseData));
			return returnCode;
		}
	}

}
