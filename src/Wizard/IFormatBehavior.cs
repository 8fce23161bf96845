using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// The deck rules and card pool of one format (rotation, unlimited, hero battle, convention...).
    /// Deck editing, card lists, deck codes and card destruction read their limits and filters here.
    /// </summary>
    public interface IFormatBehavior
    {
        string Name { get; }
        string SmallIconSpriteName { get; }
        CardMaster.CardMasterId CardMasterId { get; }
        GenerateDeckCodeTask.SubmitDeckType DeckCodeType { get; }
        List<int> SortedDeckUsableCardList { get; }
        int DeckCardNumMin { get; }
        int DeckCardNumMax { get; }
        int DeckSameKindCardNumMax { get; }
        int DeckSavableCardNumMax { get; }
        bool CanShowQRCode { get; }
        System.Action<DeckCardEdit.CardBundleController> DeckSaveFunc { get; }
        bool UseSubClass { get; }
        int GetPossessionCardNum(int cardId, bool isIncludingSpotCard);
    }
}
