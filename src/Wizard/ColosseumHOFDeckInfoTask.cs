/*
 * Fetches HOF colosseum usage decks: Parse walks the "data" array and turns each entry into a
 * custom DeckData, exposed through DeckList.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// コロシアム　HOF使用率取得API
	/// </summary>
	public class ColosseumHOFDeckInfoTask : BaseTask
	{
		public List<DeckData> DeckList
		{
			get;
			private set;
		}

		public ColosseumHOFDeckInfoTask()
		{
			type = ApiType.Type.ColosseumHOFDeckInfo;
		}
		
		protected override int Parse()
		{
			int returnCode = base.Parse();
			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}

			// Rebuilt on each successful parse and still null after a failed return code; an empty
			// array gives an empty list.
			DeckList = new List<DeckData>();
			var data = ResponseData[data_str];
			for (int i = 0; i < data.Count; i++)
			{
				var deckJson = data[i];
				// Each deck is built as Format.Max before Initialize reads its JSON.
				var deck = new DeckData(Format.Max, DeckAttributeType.CustomDeck);
				deck.Initialize(deckJson);
				DeckList.Add(deck);
			}
			return returnCode;
		}
	}
}
