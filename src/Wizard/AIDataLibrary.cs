using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The AI deck files read so far, by path under Resources ("ai/" + file name): each read once,
	/// its card ids counted.
	/// </summary>
	public class AIDataLibrary
	{
		/// <summary>One AI deck: how many of each card id it holds.</summary>
		public class AIDeckData
		{
			public Dictionary<int, int> CardDic = new Dictionary<int, int>();
		}

		private readonly Dictionary<string, AIDeckData> _deckDic = new Dictionary<string, AIDeckData>();

		/// <summary>
		/// The deck of an AI deck file: every number of the file that names a card of the card
		/// master. A missing file gives an empty deck.
		/// </summary>
		public AIDeckData SearchDeckData(string fileName)
		{
			AIDeckData deck;
			if (_deckDic.TryGetValue(fileName, out deck))
			{
				return deck;
			}
			deck = new AIDeckData();
			TextAsset asset = Resources.Load<TextAsset>(fileName);
			if (asset != null && !string.IsNullOrEmpty(asset.text))
			{
				CardMaster master = CardMaster.GetInstance();
				foreach (string token in asset.text.Split(new[] { ',', '\t', '\n', '\r', ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int id;
					if (int.TryParse(token, out id) && master.CardExists(id))
					{
						int copyCount;
						deck.CardDic.TryGetValue(id, out copyCount);
						deck.CardDic[id] = copyCount + 1;
					}
				}
			}
			_deckDic[fileName] = deck;
			return deck;
		}
	}
}
