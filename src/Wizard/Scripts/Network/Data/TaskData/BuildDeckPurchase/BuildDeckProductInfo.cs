using System.Collections.Generic;
using System.Linq;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    /// <summary>
    /// A build deck of the shop: its price, its cards, the card it features, its class and how
    /// often it was bought.
    /// </summary>
    public class BuildDeckProductInfo
    {
        public int product_id;
        public int leader_id;
        public int featured_card_id;
        public int purchase_num_current;
        public int purchase_num_max;
        public ShopCommonSaleInfo saleInfo;
        public List<ShopCommonRewardInfo> rewardInfoList = new List<ShopCommonRewardInfo>();
        public List<BuildDeckCard> cardList = new List<BuildDeckCard>();
        //! The player bought this deck already (is_purchased_product).
        public bool is_purchased;

        //! The deck's card ids, one per copy.
        public List<int> CardIdList
        {
            get
            {
                List<int> ids = new List<int>();
                foreach (BuildDeckCard card in cardList)
                {
                    for (int i = 0; i < card._number; i++)
                    {
                        ids.Add(card._cardId);
                    }
                }
                return ids;
            }
        }

        /// <summary>The deck holds a card brought back to rotation (a resurgent card).</summary>
        public bool HasResurgentCard
        {
            get
            {
                CardMaster cardMaster = CardMaster.GetInstance(CardMaster.CardMasterId.Default);
                return cardList.Any(card => cardMaster.GetCardParameterFromId(card._cardId).IsResurgentCard);
            }
        }

        /// <summary>Every card of the deck can be played in rotation.</summary>
        public bool ContainsOnlyRotationCards()
        {
            CardMaster cardMaster = CardMaster.GetInstance(CardMaster.CardMasterId.Default);
            HashSet<int> rotationSets = new HashSet<int>(Wizard.Data.Load.data.RotationCardSetList);
            return cardList.All(card =>
            {
                CardParameter param = cardMaster.GetCardParameterFromId(card._cardId);
                return param.IsBasicCard || param.IsResurgentCard || rotationSets.Contains(int.Parse(param.CardSetId));
            });
        }
    }
}
