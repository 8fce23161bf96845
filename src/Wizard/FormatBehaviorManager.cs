/*
 * Supplies the deck-building rules of each format through IFormatBehavior. GetDefaultBehaviour
 * keeps one behaviour per Format in a static dictionary, building an AvatarFormatBehavior for
 * Avatar and a StandardFormatBehavior for every other format. Create instead builds a new
 * convention behaviour whenever a convention deck list is given. StandardFormatBehavior answers
 * each rule from the format value it stores: deck size limits, usable cards, and which editor
 * filters and buttons appear. It reads card pools and possession counts from the DataMgr.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// Gives the deck rules (IFormatBehavior) of each format and the formats' display names.
    /// </summary>
    public static class FormatBehaviorManager
    {
        /// <summary>Cards in a normal deck.</summary>
        public const int NORAML_MAX = 40;

        /// <summary>Cards in a two-pick deck.</summary>
        public const int TWO_PICK_MAX = 30;

        /// <summary>
        /// Filled lazily by GetDefaultBehaviour. Nothing here removes entries, so each format's
        /// default behaviour is built once and then reused.
        /// </summary>
        private static readonly Dictionary<Format, IFormatBehavior> _defaultBehaviours = new Dictionary<Format, IFormatBehavior>();

        /// <summary>
        /// The rules of a format as the player's own collection plays it. One instance a format.
        /// </summary>
        public static IFormatBehavior GetDefaultBehaviour(Format format)
        {
            IFormatBehavior behaviour;
            if (!_defaultBehaviours.TryGetValue(format, out behaviour))
            {
                // Avatar gets its own behaviour type; every other format, TwoPick and Sealed
                // included, shares the StandardFormatBehavior class with its format stored inside.
                behaviour = format == Format.Avatar ? (IFormatBehavior)new AvatarFormatBehavior() : new StandardFormatBehavior(format);
                _defaultBehaviours[format] = behaviour;
            }
            return behaviour;
        }

        /// <summary>
        /// The rules of a format for a deck edited against a convention's card pool, or the
        /// default rules when there is no convention deck list.
        /// </summary>
        public static IFormatBehavior Create(Format format, ConventionDeckList conventionDeckList)
        {
            // Without a convention list this returns the cached shared default; with one, a new
            // behaviour is built on every call and is not cached.
            if (conventionDeckList == null)
            {
                return GetDefaultBehaviour(format);
            }
            // Crossover has its own convention behaviour; every other format, Avatar included,
            // gets the rotation convention behaviour.
            if (format == Format.Crossover)
            {
                return new ConventionCrossoverFormatBehavior(conventionDeckList);
            }
            return new ConventionRotationFormatBehavior(conventionDeckList);
        }

        public static string GetFormatName(Format format)
        {
            // The listed formats read their text directly. Any other format falls through to its
            // default behaviour's Name, which for a StandardFormatBehavior is the Common_0155
            // text; TwoPick, for example, ends there.
            switch (format)
            {
                case Format.Rotation:
                    return Data.SystemText.Get("Common_0154");
                case Format.Unlimited:
                    return Data.SystemText.Get("Common_0155");
                case Format.PreRotation:
                    return Data.SystemText.Get("Common_0163");
                case Format.Crossover:
                    return Data.SystemText.Get("Common_0166");
                case Format.MyRotation:
                    return Data.SystemText.Get("Common_0178");
                case Format.Avatar:
                    return Data.SystemText.Get("HeroesBattle_0001");
                default:
                    return GetDefaultBehaviour(format).Name;
            }
        }
    }

    /// <summary>
    /// The rules of the formats played with the player's own cards: rotation, unlimited,
    /// pre-rotation, crossover, my-rotation, two-pick, sealed and the special formats.
    /// </summary>
    public class StandardFormatBehavior : IFormatBehavior
    {
        /// <summary>
        /// The only state; every property below reads it.
        /// </summary>
        private readonly Format _format;

        public StandardFormatBehavior(Format format)
        {
            _format = format;
        }

        public string Name
        {
            get
            {
                switch (_format)
                {
                    case Format.Rotation: return Data.SystemText.Get("Common_0154");
                    case Format.Unlimited: return Data.SystemText.Get("Common_0155");
                    case Format.PreRotation: return Data.SystemText.Get("Common_0163");
                    case Format.Crossover: return Data.SystemText.Get("Common_0166");
                    case Format.MyRotation: return Data.SystemText.Get("Common_0178");
                    default: return Data.SystemText.Get("Common_0155");
                }
            }
        }

        /// <summary>
        /// Formats without an icon of their own, such as TwoPick or Sealed, use the unlimited icon.
        /// </summary>
        public string SmallIconSpriteName
        {
            get
            {
                switch (_format)
                {
                    case Format.Rotation: return "icon_timesliprotation_s";
                    case Format.PreRotation: return "icon_prerotation_s";
                    case Format.Crossover: return "icon_crossover_s";
                    case Format.MyRotation: return "icon_myrotation_s";
                    default: return "icon_unlimited_s";
                }
            }
        }

        public CardMaster.CardMasterId CardMasterId
        {
            get { return CardMaster.CardMasterId.Default; }
        }

        /// <summary>
        /// Two-pick and crossover decks get their own deck code types; every other format is
        /// NORMAL.
        /// </summary>
        public GenerateDeckCodeTask.SubmitDeckType DeckCodeType
        {
            get
            {
                switch (_format)
                {
                    case Format.TwoPick: return GenerateDeckCodeTask.SubmitDeckType.TWO_PICK;
                    case Format.Crossover: return GenerateDeckCodeTask.SubmitDeckType.Crossover;
                    default: return GenerateDeckCodeTask.SubmitDeckType.NORMAL;
                }
            }
        }

        /// <summary>
        /// Only Rotation and Unlimited report restricted cards.
        /// </summary>
        public bool ExistsRestrictedCard
        {
            get { return _format == Format.Rotation || _format == Format.Unlimited; }
        }

        public List<int> SortedDeckUsableCardList
        {
            get
            {
                CardMaster cardMaster = CardMaster.GetInstance(CardMasterId);
                List<int> all = cardMaster.GetAllCardIds();
                // Every format except Rotation and PreRotation may use every card of the default
                // master.
                if (_format != Format.Rotation && _format != Format.PreRotation)
                {
                    return all;
                }
                // Rotation plays the cards of the current rotation's sets only.
                HashSet<int> sets = new HashSet<int>(Data.Load.data.RotationCardSetList);
                // A card is kept when its id divided by 10000, with integer division, is in the
                // set list. For example, id 100011010 gives 10001 and is kept only if 10001 is
                // listed. The HashSet makes each lookup constant time.
                return all.Where(id => sets.Contains(id / 10000)).ToList();
            }
        }

        public int DeckCardNumMin
        {
            // The minimum equals the maximum, so a deck must hold exactly 40 cards, or exactly 30
            // in two-pick.
            get { return DeckCardNumMax; }
        }

        public int DeckCardNumMax
        {
            get { return _format == Format.TwoPick ? FormatBehaviorManager.TWO_PICK_MAX : FormatBehaviorManager.NORAML_MAX; }
        }

        public int DeckSameKindCardNumMax
        {
            // Up to three copies of one card, except in two-pick, where the limit is the whole
            // deck size of 30.
            get { return _format == Format.TwoPick ? FormatBehaviorManager.TWO_PICK_MAX : 3; }
        }

        public int DeckSavableCardNumMax
        {
            // Fixed at 50, which is above both deck maxima of 40 and 30.
            get { return 50; }
        }

        public bool IsShowDeckName
        {
            get { return _format != Format.TwoPick; }
        }

        public bool IsEmphasizeDeckCardShortage
        {
            // A deck short of cards is not emphasised; the overage flag below is true, so a deck
            // over the count is.
            get { return false; }
        }

        public bool IsEmphasizeDeckCardOverage
        {
            get { return true; }
        }

        public bool IsSavableLastSelectDeck
        {
            get { return _format != Format.TwoPick && _format != Format.Sealed; }
        }

        public bool CanShowQRCode
        {
            get { return _format == Format.Rotation || _format == Format.Unlimited || _format == Format.PreRotation || _format == Format.Crossover || _format == Format.TwoPick; }
        }

        public bool IsEnableDeckShareButton(int cardNum, int cardNumMax)
        {
            // Rotation with 40 of 40 cards enables sharing; 39 of 40, or any count in Sealed, does
            // not.
            return CanShowQRCode && cardNum == cardNumMax;
        }

        public bool IsShowFirstTipsAtDeckEdit
        {
            get { return true; }
        }

        public bool IsShowAutoDeckCreateButtonAtDeckEdit
        {
            get { return _format != Format.TwoPick && _format != Format.Sealed; }
        }

        public bool IsCraftableCardAtDeckEdit
        {
            get { return _format != Format.Sealed; }
        }

        public UIManager.ViewScene DeckEditBackScene
        {
            get { return UIManager.ViewScene.DeckList; }
        }

        public System.Action<DeckCardEdit.CardBundleController> DeckSaveFunc
        {
            // No custom save action for any of these formats.
            get { return null; }
        }

        public bool UseSubClass
        {
            // Only crossover decks take a sub class.
            get { return _format == Format.Crossover; }
        }

        public List<CardSetName> AvailableCardSetNameList
        {
            get
            {
                if (_format == Format.Rotation || _format == Format.PreRotation)
                {
                    // The rotation formats list each rotation set once, with Distinct dropping
                    // repeats, looked up by the set id as a string. The other formats get the
                    // basic and pack sets.
                    return Data.Load.data.RotationCardSetList.Distinct().Select(id => Data.Master.CardSetNameMgr.Get(id.ToString())).ToList();
                }
                return Data.Master.CardSetNameMgr.GetListBasicAndPack();
            }
        }

        public bool IsShowPrizeCardSetFilter
        {
            get { return true; }
        }

        public bool IsShowPhantomCardSetFilter
        {
            get { return _format == Format.Unlimited; }
        }

        public bool IsShowFormatFilter
        {
            // The format filter shows for Unlimited and for the Max and All values.
            get { return _format == Format.Unlimited || _format == Format.Max || _format == Format.All; }
        }

        public bool IsShowFavoriteFilter
        {
            get { return true; }
        }

        public bool IsShowSpotCardFilter
        {
            // Asked on each read, so the filter appears as soon as the data manager reports spot
            // cards.
            get { return GameMgr.GetIns().GetDataMgr().SpotCardData.ExistsSpotCard(); }
        }

        public bool IsConventionMode
        {
            get { return false; }
        }

        public IDictionary<int, int> GetCardPool(bool isIncludingSpotCard)
        {
            // The pool and possession methods all hand off to the DataMgr; isIncludingSpotCard is
            // passed through unchanged.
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
            // Base-card counts also pass this behaviour's card master id, which is always Default
            // here.
            return GameMgr.GetIns().GetDataMgr().GetPossessionBaseCardNum(baseCardId, isIncludingSpotCard, CardMasterId);
        }
    }
}
