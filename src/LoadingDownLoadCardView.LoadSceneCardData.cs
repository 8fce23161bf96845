/*
 * Builds the display data for one card from its id: the card master parameters, plus a name, a
 * normal description, an evolved description for followers only, and a clan effect colour, each
 * looked up in system text by a formatted key.
 */
using UnityEngine;
using Wizard;

public partial class LoadingDownLoadCardView
{
	private class LoadSceneCardData
	{
		public const string FORMAT_DESC_NORMAL = "CardDescN_{0}";

		public const string FORMAT_DESC_EVO = "CardDescE_{0}";

		private const string FORMAT_EFFECT_COLOR = "CardColor_{0}";

		private static readonly Color DEFAULT_EFFECT_COLOR = Color.white;

		private Color _cardEffectColor;

		public CardParameter CardParam
		{
			get;
			private set;
		}

		public string CardName
		{
			get;
			private set;
		}

		public string CardNormalDesc
		{
			get;
			private set;
		}

		public string CardEvolDesc
		{
			get;
			private set;
		}

		public Color CardEffectColor => _cardEffectColor;

		public LoadSceneCardData(int index, int cardId)
		{
			SystemText textData = Data.SystemText;
			_ = Data.Load.data.ResourceDlViewID;
			CardParam = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(cardId);
			// Only followers (CharaType.NORMAL) get an evolved description; every other card type
			// gets an empty string.
			bool isFollower = CardParam.CharType == CardBasePrm.CharaType.NORMAL;
			// FORMAT_CARD_NAME is declared on the enclosing LoadingDownLoadCardView.
			CardName = textData.Get(string.Format(FORMAT_CARD_NAME, cardId));
			CardNormalDesc = textData.Get(string.Format(FORMAT_DESC_NORMAL, cardId));
			if (isFollower)
			{
				CardEvolDesc = textData.Get(string.Format(FORMAT_DESC_EVO, cardId));
			}
			else
			{
				CardEvolDesc = "";
			}
			// The colour key uses the clan's integer value, and that text is parsed as an HTML
			// colour string; if the parse fails, white is used.
			if (!ColorUtility.TryParseHtmlString(textData.Get(string.Format(FORMAT_EFFECT_COLOR, (int)CardParam.Clan)), out _cardEffectColor))
			{
				_cardEffectColor = DEFAULT_EFFECT_COLOR;
			}
		}
	}
}
