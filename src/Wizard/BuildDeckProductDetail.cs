/*
 * Fills the detail panel of a build-deck shop product from its server data. SetSingleProductDetail
 * splits the product's rewards into card rewards and other rewards, and merges the deck's
 * non-basic cards into per-card counts. Spot cards are listed separately by cloning a hidden label
 * template. The remaining cards become one text in the order given by ConvertSortedCardList, and
 * the thumbnail, the selectable non-card rewards and that text go to the base class through
 * SetProductDetail.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    public class BuildDeckProductDetail : BaseProductDetail
    {
        [SerializeField] private GameObject _labelSetHead;
        [SerializeField] private GameObject _topLineCardList;
        [SerializeField] private UILabel _labelCardNum;
        [SerializeField] private GameObject _rewardCardParent;

        // スポットカードに対応
        [SerializeField] private GameObject _spotCardRoot;
        /// <summary>
        /// Hidden label template; SetSingleProductDetail clones it once per spot card under its own
        /// parent, which _spotCardGrid then lays out.
        /// </summary>
        [SerializeField] private GameObject _spotCardOriginal;
        [SerializeField] private UIGrid _spotCardGrid;
        

        public void SetSingleProductDetail(
            Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase.BuildDeckProductInfo productInfo)
        {
            Texture image = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                productInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));

            // Card id to total copies, fed by card rewards and by non-spot deck cards, so a card
            // found in both is listed once with the summed count; e.g. a reward of 1 copy of card
            // 100 plus deck entries of 2 and 1 copies gives 4.
            var rewardCardRarityDict = new Dictionary<int, int>();
            var rewardInfoList = new List<ShopCommonRewardInfo>();
            var spotCardDict = new Dictionary<int, int>();

            foreach (var rewardInfo in productInfo.rewardInfoList)
            {
                if (rewardInfo.Type == (int)UserGoods.Type.Card) {
                    rewardCardRarityDict.Add((int)rewardInfo.UserGoodsId, rewardInfo.Num);
                } else {
                    // Non-card rewards are the selectable rewards passed to SetProductDetail,
                    // unless the list is cleared further down.
                    rewardInfoList.Add(rewardInfo);
                }
            }
            
            for (int i = 0; i < productInfo.cardList.Count; i++) {
                var buildDeckCard = productInfo.cardList[i];
                // Basic cards are left out of both the spot listing and the regular listing.
                if (CardMaster.GetInstance(CardMaster.CardMasterId.Default)
                    .GetCardParameterFromId(buildDeckCard._cardId).IsBasicCard) {
                    continue;
                }

                // Spot cards are summed on their own and never reach rewardCardRarityDict, so they
                // are not counted in the Shop_0119 total.
                if (buildDeckCard.IsSpotCard) {
                    // スポットカード
                    if (spotCardDict.ContainsKey(buildDeckCard._cardId)) {
                        spotCardDict[buildDeckCard._cardId] += buildDeckCard._number;
                    }
                    else {
                        spotCardDict[buildDeckCard._cardId] = buildDeckCard._number;
                    }
                    continue;
                }
                
                // 固定散り
                if (rewardCardRarityDict.ContainsKey(buildDeckCard._cardId)) {
                    rewardCardRarityDict[buildDeckCard._cardId] += buildDeckCard._number;
                }
                else {
                    rewardCardRarityDict.Add(buildDeckCard._cardId, buildDeckCard._number);
                }
            }

            // スポットカード部
            _spotCardRoot.SetActive(spotCardDict.Count > 0);
            // The template is made active while cloning so the clones come out active; it is
            // hidden again after the grid is repositioned, leaving only the clones visible.
            _spotCardOriginal.SetActive(true);
            foreach (var kvp in spotCardDict) {
                string cardName = UserGoods.getUserGoodsName(UserGoods.Type.Card, kvp.Key);
                var label = NGUITools.AddChild(_spotCardOriginal.transform.parent.gameObject, _spotCardOriginal)
                    .GetComponent<UILabel>();
                label.text = Data.SystemText.Get("Shop_0121", new string[] { cardName, $"{kvp.Value}" });
            }
            _spotCardGrid.Reposition();
            _spotCardOriginal.SetActive(false);
            
            var sortedContentList = ConvertSortedCardList(rewardCardRarityDict, productInfo.featured_card_id);
            
            if (_rewardCardParent != null) {
                _rewardCardParent.SetActive(sortedContentList.Count > 0);
            }

            StringBuilder contentListLabelBuilder = new StringBuilder();
            int cardTotalNum = 0;
            
            for (int j = 0; j < sortedContentList.Count; j++) {
                int listElementInt = sortedContentList[j];
                string cardName = UserGoods.getUserGoodsName(UserGoods.Type.Card, listElementInt);
                // Every sorted id is a key of rewardCardRarityDict, so this lookup always finds a
                // count; the same counts are summed into the total shown with Shop_0119.
                var count = rewardCardRarityDict[listElementInt];
                contentListLabelBuilder.Append(Data.SystemText.Get("Shop_0121", new string[] { cardName, $"{count}" }));
                contentListLabelBuilder.Append('\n');
                cardTotalNum += count;
            }
            
            _labelCardNum.text = Data.SystemText.Get("Shop_0119", new string[] { cardTotalNum.ToString() });

            // Clearing the list means SetProductDetail receives no selectable rewards, and the set
            // header and its divider line are hidden along with them.
            if ((rewardInfoList.Count <= 0)
                || (productInfo.purchase_num_current > 0))
            {
                // 選べる報酬がなければ非表示
                // 初回購入でなければ非表示
                rewardInfoList.Clear();
                _labelSetHead.SetActive(false);
                _topLineCardList.SetActive(false);
                
            }
            else
            {
                _labelSetHead.SetActive(true);
                _topLineCardList.SetActive(true);
            }

            SetProductDetail(image, rewardInfoList, contentListLabelBuilder.ToString());
        }
        
        /// <summary>
        /// Orders card ids for display: the featured card first, then prize cards, then the rest by
        /// rarity high to low, card set id high to low, and card id low to high. Two prize cards
        /// compare equal, so their relative order is left to List.Sort, which is not stable.
        /// </summary>
        private List<int> ConvertSortedCardList(Dictionary<int, int> rewardCardDict, int featuredCardId) {
            List<int> rarityList = new List<int>(rewardCardDict.Keys);
            rarityList.Sort((x, y) => {
                CardParameter cardParameterX = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(x);
                CardParameter cardParameterY = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(y);
                
                if (x == y) {
                    return 0;
                }
                
                // 目玉カードは一番上にする
                if (cardParameterX.CardId == featuredCardId) {
                    // x and y differ at this point, so at most one of them can match the featured
                    // id.
                    return -1;
                }
                
                if (cardParameterY.CardId == featuredCardId) {
                    return 1;
                }
                
                if (cardParameterX.IsPrizeCard && cardParameterY.IsPrizeCard) {
                    return 0;
                }

                if (cardParameterX.IsPrizeCard) {
                    return -1;
                }

                if (cardParameterY.IsPrizeCard) {
                    return 1;
                }
                
                if (cardParameterX.Rarity != cardParameterY.Rarity) {
                    return cardParameterY.Rarity.CompareTo(cardParameterX.Rarity); //レアリティで比較
                }

                if (cardParameterX.CardSetId != cardParameterY.CardSetId) {
                    return cardParameterY.CardSetId.CompareTo(cardParameterX.CardSetId); //セットIDで比較
                }
                return cardParameterX.CardId.CompareTo(cardParameterY.CardId); //カードIDで比較
            });
            return rarityList;
        }
    }
}
