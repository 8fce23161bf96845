/*
 * Registers competition decks: SetParameter collects each deck's id, serializes the ids to a JSON
 * array string and sends it with the publish flag.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コンペ大会デッキ登録
	/// </summary>
	public class CompetitionRegisterDeckTask : BaseTask
	{	
		public CompetitionRegisterDeckTask()
		{
			type = ApiType.Type.CompetitionRegisterDeck;
		}

		public void SetParameter(List<DeckData> deckList, bool isPublished)
		{
			var data = new CompetitionRegisterDeckTaskParam();
			
			List<int> deckIdList = new List<int>();
			for (int i = 0; i < deckList.Count; i++)
			{
				deckIdList.Add(deckList[i].GetDeckID());
			}
			// For example, decks with ids 3 and 7 become the string "[3,7]", and an empty list
			// becomes "[]".
			data.deck_no_list = JsonMapper.ToJson(deckIdList);
			
			data.is_published = isPublished;
			
			Params = data;
		}

		public class CompetitionRegisterDeckTaskParam : BaseParam
		{
			public string deck_no_list;
			public bool is_published;
		}
	}
}
