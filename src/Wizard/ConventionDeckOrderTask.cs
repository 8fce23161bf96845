/*
 * Sends a tournament's deck order: the tournament id and deck number array pass through unchanged,
 * while the Format becomes its API integer through Data.FormatConvertApi.
 */
using System;
namespace Wizard
{
	public class ConventionDeckOrderTask : BaseTask
	{
		public ConventionDeckOrderTask()
		{
			type = ApiType.Type.ConventionDeckOrder;
		}

		public void SetParameter(string tournament_id, int[] deck_order, Format format)
		{
			var param = new DeckOrderTaskParam();
			param.tournament_id = tournament_id;
			param.deck_order = deck_order;
			param.deck_format = Data.FormatConvertApi(format);
			Params = param;
		}

		public class DeckOrderTaskParam : BaseParam
		{
			public string tournament_id;
			public int[] deck_order;
			public int deck_format;
		}
	}
}
