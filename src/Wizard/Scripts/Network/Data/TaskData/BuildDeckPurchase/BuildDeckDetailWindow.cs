/*
 * Fills the build deck detail dialog for one product. SetSingleData writes the description and
 * gives a borrowed card list a deck made of the product's cards, moving that list under this
 * dialog's root. OnCloseWindow hides that list and lets go of it, so each opening pairs one
 * SetSingleData with one OnCloseWindow.
 */
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    /// <summary>
    /// The contents of one build deck, in the shop's detail dialog: its description and its
    /// cards in the card list, which is hidden again when the dialog closes.
    /// </summary>
    public class BuildDeckDetailWindow : MonoBehaviour
    {
        [SerializeField] private UILabel _labelDescription;
        [SerializeField] private GameObject _cardListRoot;

        private UICardList _cardList;

        public void SetSingleData(UICardList cardList, BuildDeckProductInfo productInfo)
        {
            _cardList = cardList;
            // Line breaks are taken out of the sale name, so it reads as one line both in the
            // description and as the deck name; with no sale info the name is empty.
            string name = productInfo.saleInfo != null ? productInfo.saleInfo.name.Replace("\n", "") : string.Empty;
            if (_labelDescription != null)
            {
                _labelDescription.text = Wizard.Data.SystemText.Get("Shop_0102", name);
            }
            if (_cardList == null)
            {
                return;
            }
            DeckData deck = new DeckData(Format.All, DeckAttributeType.BuildDeck);
            deck.SetDeckName(name);
            deck.SetDeckClassID(productInfo.leader_id);
            deck.SetCardIdList(productInfo.CardIdList);
            if (_cardListRoot != null)
            {
                _cardList.transform.parent = _cardListRoot.transform;
                _cardList.transform.localPosition = Vector3.zero;
            }
            _cardList.SetDeck(deck);
            _cardList.SetActive(true);
        }

        public void OnCloseWindow()
        {
            if (_cardList != null)
            {
                _cardList.SetActive(false);
                _cardList = null;
            }
        }
    }
}
