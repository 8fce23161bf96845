/*
 * Supplies the deck-building rules and deck-edit UI switches for one deck format through
 * IFormatBehavior. Most members return constants. Card lists and owned-card counts are read live
 * from the card master and from the data manager reached through GameMgr. The class keeps no state
 * of its own, so each getter reads current data on every call.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AvatarFormatBehavior : IFormatBehavior
    {
        public string Name
        {
            // The text is looked up in the system text table on every read, not cached.
            get { return Data.SystemText.Get("HeroesBattle_0001"); }
        }

        public string SmallIconSpriteName
        {
            get { return "icon_heroesbattle_s"; }
        }

        public CardMaster.CardMasterId CardMasterId
        {
            get { return CardMaster.CardMasterId.Default; }
        }

        public GenerateDeckCodeTask.SubmitDeckType DeckCodeType
        {
            get { return GenerateDeckCodeTask.SubmitDeckType.NORMAL; }
        }

        public bool ExistsRestrictedCard
        {
            get { return false; }
        }

        public List<int> SortedDeckUsableCardList
        {
            // Every card id in the master chosen by CardMasterId counts as usable, and this class
            // applies no format filter to it.
            get { return CardMaster.GetInstance(CardMasterId).GetAllCardIds(); }
        }

        public int DeckCardNumMin
        {
            // The minimum equals the maximum, so a deck must hold exactly 40 cards. Changing
            // DeckCardNumMax moves both bounds.
            get { return DeckCardNumMax; }
        }

        public int DeckCardNumMax
        {
            get { return 40; }
        }

        public int DeckSameKindCardNumMax
        {
            // A deck may hold at most 3 copies of the same card kind.
            get { return 3; }
        }

        public int DeckSavableCardNumMax
        {
            // This is larger than DeckCardNumMax, so a deck of 41 to 50 cards can still be stored
            // even though it is over the 40-card deck size.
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
            get { return false; }
        }

        /// <summary>
        /// Both arguments are ignored, so sharing stays off whatever the card count.
        /// </summary>
        public bool IsEnableDeckShareButton(int cardNum, int cardNumMax) { return false; }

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
            get { return true; }
        }

        public UIManager.ViewScene DeckEditBackScene
        {
            get { return UIManager.ViewScene.DeckList; }
        }

        public System.Action<DeckCardEdit.CardBundleController> DeckSaveFunc
        {
            // Null means this format supplies no save callback.
            get { return null; }
        }

        public bool UseSubClass
        {
            get { return false; }
        }

        public List<CardSetName> AvailableCardSetNameList
        {
            // The set list comes from the master data's basic-and-pack listing on each read.
            get { return Data.Master.CardSetNameMgr.GetListBasicAndPack(); }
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
            get { return true; }
        }

        public bool IsShowFavoriteFilter
        {
            get { return true; }
        }

        public bool IsShowSpotCardFilter
        {
            // This changes with the user's data: the filter shows only while spot cards exist at
            // the moment of the read.
            get { return GameMgr.GetIns().GetDataMgr().SpotCardData.ExistsSpotCard(); }
        }

        public bool IsConventionMode
        {
            get { return false; }
        }

        public IDictionary<int, int> GetCardPool(bool isIncludingSpotCard)
        {
            // Forwards to the data manager and passes isIncludingSpotCard through unchanged.
            return GameMgr.GetIns().GetDataMgr().GetUserOwnCardData(isIncludingSpotCard);
        }

        public Dictionary<int, int> ClonePossessionCardDictionary(bool isIncludingSpotCard)
        {
            return GameMgr.GetIns().GetDataMgr().ClonePossessionCardDictionary(isIncludingSpotCard);
        }

        public int GetPossessionCardNum(int cardId, bool isIncludingSpotCard)
        {
            return GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(cardId, isIncludingSpotCard);
        }

        public int GetPossessionBaseCardNum(int baseCardId, bool isIncludingSpotCard)
        {
            // Unlike the other ownership queries, this one also passes CardMasterId, so base-card
            // counts are resolved against the Default master.
            return GameMgr.GetIns().GetDataMgr().GetPossessionBaseCardNum(baseCardId, isIncludingSpotCard, CardMasterId);
        }
    }
}
