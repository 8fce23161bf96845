/*
 * Supplies the deck-building rules for a rotation deck built in a convention, answering most
 * IFormatBehavior queries with constants. Possession queries read the CardPool of the
 * ConventionDeckList given to the constructor, the only state the members share. The available
 * card sets come from the loaded rotation set list, while size limits and the share-button check
 * derive from DeckCardNumMax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Wizard.Data;
// using Data.Master;  (no such namespace; CardSetNameMgr below is Master.CardSetNameMgr)

namespace Wizard
{
    /// <summary>
    /// コンベンションでのローテーション形式のオーバーライド定義クラス
    /// </summary>
    public class ConventionRotationFormatBehavior : IFormatBehavior
    {
        /// <summary>
        /// Every pool method below reads CardPool through this field without a null check, so the
        /// constructor argument must be non-null before any of those methods is called.
        /// </summary>
        private ConventionDeckList _conventionDeckList;

        // ============ コンストラクタ ============

        public ConventionRotationFormatBehavior(ConventionDeckList conventionDeckList)
        {
            _conventionDeckList = conventionDeckList;
        }

        // ============ プロパティ ============

        public string Name
        {
            // The display name is read from a system text entry, not from UIUtil.GetFormatName as
            // the crossover behavior does.
            get { return SystemText.Get("Common_0154"); }
        }

        public string SmallIconSpriteName
        {
            get { return "icon_timesliprotation_s"; }
        }

        public CardMaster.CardMasterId CardMasterId
        {
            get { return CardMaster.CardMasterId.Default; }
        }

        public GenerateDeckCodeTask.SubmitDeckType DeckCodeType
        {
            // Decks in this format use the NORMAL deck code type, and the format reports no
            // restricted cards.
            get { return GenerateDeckCodeTask.SubmitDeckType.NORMAL; }
        }

        public bool ExistsRestrictedCard
        {
            get { return false; }
        }

        public List<int> SortedDeckUsableCardList
        {
            // Covers every card id of the default card master, whatever the convention pool holds.
            get { return CardMaster.GetInstance(CardMasterId).GetAllCardIds(); }
        }

        public int DeckCardNumMin
        {
            // Reading the maximum keeps both bounds at 40, so a deck must have exactly that many
            // cards.
            get { return DeckCardNumMax; }
        }

        public int DeckCardNumMax
        {
            get { return 40; }
        }

        public int DeckSameKindCardNumMax
        {
            get { return 3; }
        }

        public int DeckSavableCardNumMax
        {
            get { return 50; }
        }

        public bool IsShowDeckName
        {
            get { return true; }
        }

        public bool IsEmphasizeDeckCardShortage
        {
            get { return false; }
        }

        public bool IsEmphasizeDeckCardOverage
        {
            get { return true; }
        }

        public bool IsSavableLastSelectDeck
        {
            get { return true; }
        }

        public bool CanShowQRCode
        {
            get { return true; }
        }

        public bool IsEnableDeckShareButton(int cardNum, int cardNumMax)
        {
            // cardNumMax is ignored; only a count equal to DeckCardNumMax, which is 40, enables
            // sharing.
            return cardNum == DeckCardNumMax;
        }

        public bool IsShowFirstTipsAtDeckEdit
        {
            get { return true; }
        }

        public bool IsShowAutoDeckCreateButtonAtDeckEdit
        {
            get { return true; }
        }

        public bool IsCraftableCardAtDeckEdit
        {
            get { return false; }
        }

        public UIManager.ViewScene DeckEditBackScene
        {
            get { return UIManager.ViewScene.DeckList; }
        }

        public Action<DeckCardEdit.CardBundleController> DeckSaveFunc
        {
            get { return null; }
        }

        public bool UseSubClass
        {
            // Unlike the crossover convention behavior, this format does not use a sub class.
            get { return false; }
        }

        public List<CardSetName> AvailableCardSetNameList
        {
            get
            {
                // The set ids come from the loaded rotation list; Distinct keeps repeated ids from
                // producing duplicate names, so 5, 6, 5 looks up "5" and "6" once each.
                return Data.Load.data.RotationCardSetList.Distinct()
                    .Select(id => Master.CardSetNameMgr.Get(id.ToString()))
                    .ToList();
            }
        }

        public bool IsShowPrizeCardSetFilter
        {
            get { return true; }
        }

        public bool IsShowPhantomCardSetFilter
        {
            get { return false; }
        }

        public bool IsShowFormatFilter
        {
            get { return false; }
        }

        public bool IsShowFavoriteFilter
        {
            get { return true; }
        }

        public bool IsShowSpotCardFilter
        {
            get { return false; }
        }

        public bool IsConventionMode
        {
            get { return true; }
        }

        public IDictionary<int, int> GetCardPool(bool isIncludingSpotCard)
        {
            // isIncludingSpotCard has no effect in any pool method here, because only the
            // convention pool is read.
            return _conventionDeckList.CardPool;
        }

        public int GetPossessionCardNum(int cardId, bool isIncludingSpotCard)
        {
            // A card absent from the pool yields 0 rather than being read through the indexer;
            // with {7: 3}, card 7 gives 3 and card 8 gives 0.
            if (_conventionDeckList.CardPool.ContainsKey(cardId))
            {
                return _conventionDeckList.CardPool[cardId];
            }

            return 0;
        }

        public Dictionary<int, int> ClonePossessionCardDictionary(bool isIncludingSpotCard)
        {
            // The new Dictionary holds its own copy of the entries, so editing it leaves the
            // convention pool unchanged.
            return new Dictionary<int, int>(_conventionDeckList.CardPool);
        }

        public int GetPossessionBaseCardNum(int baseCardId, bool isIncludingSpotCard)
        {
            // Delegates base-card counting to DataMgr, using this pool and the default card master
            // id.
            return DataMgr.GetPossessionBaseCardNum(baseCardId, _conventionDeckList.CardPool, CardMasterId);
        }
    }
}
