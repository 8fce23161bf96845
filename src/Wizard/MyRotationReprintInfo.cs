/*
 * Collects the set ids of all cards that share a base card id, then answers whether a given pack
 * id is among them.
 */
using System.Collections.Generic;

namespace Wizard
{
	public class MyRotationRePrintInfo
	{
		private List<string>	_cardPackId = new List<string>();
		
		public MyRotationRePrintInfo(int baseCardId, List<CardParameter> allCardParam)
		{
			foreach (var cardParam in allCardParam)
			{
				if (cardParam.BaseCardId == baseCardId)
				{
					_cardPackId.Add(cardParam.CardSetId);
				}
			}
		}

		public bool IsRePrintCardAvailablePack(string cardPackId)
		{
			return _cardPackId.Contains(cardPackId);
		}
	}
}
