using Wizard;
using UnityEngine;

/// <summary>
/// Makes the object of one card of a card list: a card plate (CardListTemplate) that knows its
/// card and shows its name and stats.
/// </summary>
public class CardCreator
{
	public GameObject Create(int cardId, Transform parent, CardMaster.CardMasterId cardMasterId = CardMaster.CardMasterId.Default)
	{
		GameObject cardObject = new GameObject(cardId.ToString());
		cardObject.transform.parent = parent;
		cardObject.transform.localScale = Vector3.one;
		SetCard(cardObject.AddComponent<CardListTemplate>(), cardId, cardMasterId);
		return cardObject;
	}

	/// <summary>Gives a card plate its card: its id, the CharIdx a tap's detail reads, its name and stats.</summary>
	public UIBase_CardManager.CardObjData SetCard(CardListTemplate template, int cardId, CardMaster.CardMasterId cardMasterId = CardMaster.CardMasterId.Default)
	{
		GameObject cardObject = template.gameObject;
		template.SetId(cardId);
		// The card prefab carries its card id for the card detail a tap opens.
		NGUITools.AddMissingComponent<CharIdx>(cardObject).SetCardId(cardId);
		var data = new UIBase_CardManager.CardObjData(cardObject, cardId, cardMasterId);
		template._nameLabel.text = data.Names ?? string.Empty;
		template._costLabel.text = data.Cost ?? string.Empty;
		// Only a follower shows attack and life (a spell or an amulet has none), as ResourceDownloadCardFactory.
		CardParameter param = CardMaster.GetInstance(cardMasterId).GetCardParameterFromId(cardId);
		bool isFollower = param != null && param.CharType == CardBasePrm.CharaType.NORMAL;
		template._atkLabel.text = isFollower ? data.Atks : string.Empty;
		template._lifeLabel.text = isFollower ? data.lifes : string.Empty;
		// The boss rush icon shows only where the boss rush sets one, as ResourceDownloadCardFactory hides it.
		template.SetBossRushIconSprite(string.Empty);
		return data;
	}
}
