/*
 * Picks which competition deck is in use by sending its number as current_deck_no; the response
 * needs no parsing here.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// コンペ大会使用デッキ設定
	/// </summary>
	public class CompetitionSetCurrentDeckTask : BaseTask
	{	
		public CompetitionSetCurrentDeckTask()
		{
			type = ApiType.Type.CompetitionSetCurrentDeck;
		}

		public void SetParameter(int deckNo)
		{
			var data = new CompetitionSetCurrentDeckTaskParam();
			data.current_deck_no = deckNo;
				
			Params = data;
		}

		public class CompetitionSetCurrentDeckTaskParam : BaseParam
		{
			public int current_deck_no;
		}
	}
}
