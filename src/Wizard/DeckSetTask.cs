/*
 * Sends a deck number and class id as the DeckSet request; the response needs nothing beyond the
 * base parse, whose result code is returned unchanged.
 */
using LitJson;
using System;

namespace Wizard
{
	public class DeckSetTask : BaseTask
	{
		public class DeckSetTaskParam : BaseParam
		{
			public int deck_no;

			public int class_id;
		}

		public DeckSetTask()
		{
			type = ApiType.Type.DeckSet;
		}

		public void SetParameter(int deck_no, int class_id)
		{
			DeckSetTaskParam deckSetTaskParam = new DeckSetTaskParam();
			deckSetTaskParam.deck_no = deck_no;
			deckSetTaskParam.class_id = class_id;
			Params = deckSetTaskParam;
		}

		protected override int Parse()
		{
			return base.Parse();
		}
	}
}
