/*
 * Filtering collects cards from the chosen players through the include filters, drops whatever the
 * except filters return, keeps the cards that match CardType, Clan and Tribe, and then passes the
 * rest through each card filter in turn. SetupContent fills those narrowing properties from
 * key/value pairs. Filters count only if they were added before Filtering runs. SelectCount and
 * RandomCount are stored here but not read by this class.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// A skill's target filters: the zones to take cards from, the zones to leave out, whose cards
/// (character: me, op or both), the kinds of card, and how many the player picks or are picked
/// at random.
/// </summary>
public class ApplySkillTargetFilterCollection
{
    /// <summary>
    /// Include filters. Their order sets the order of the result, and a card found by a later
    /// filter is skipped if an earlier one already found it.
    /// </summary>
    private readonly List<ISkillTargetFilter> _filters = new List<ISkillTargetFilter>();
    private readonly List<ISkillTargetFilter> _exceptFilters = new List<ISkillTargetFilter>();
    private readonly List<ISkillCardFilter> _cardFilters = new List<ISkillCardFilter>();

    public string Character { get; set; }

    public string CardType { get; set; }

    public CardBasePrm.ClanType Clan { get; set; }

    public CardBasePrm.TribeType Tribe { get; set; }

    public int SelectCount { get; set; }

    public int RandomCount { get; set; }

    public ISkillTargetFilter FirstFilter { get { return _filters.FirstOrDefault(); } }

    /// <summary>
    /// With these defaults the collection takes both players, every kind, any clan and any tribe,
    /// so it narrows nothing beyond its filters.
    /// </summary>
    public ApplySkillTargetFilterCollection()
    {
        Character = "both";
        CardType = "all";
        Clan = CardBasePrm.ClanType.NONE;
        Tribe = CardBasePrm.TribeType.ALL;
    }

    public void Add(ISkillTargetFilter filter)
    {
        _filters.Add(filter);
    }

    public void AddCardFilter(ISkillCardFilter filter)
    {
        _cardFilters.Add(filter);
    }

    public void AddExcept(ISkillTargetFilter filter)
    {
        _exceptFilters.Add(filter);
    }

    /// <summary>
    /// Reads the narrowing keys of a target text.
    /// </summary>
    public void SetupContent(IEnumerable<SkillFilterCreator.ContentInfo> contentInfos)
    {
        // Keys not listed here are ignored. A key given twice keeps its last value. int.Parse
        // throws when a count is not a whole number.
        foreach (var info in contentInfos)
        {
            switch (info.Key)
            {
                case "character": Character = info.Value; break;
                case "card_type": CardType = info.Value; break;
                case "clan": Clan = SkillFilterCreator.ParseEnum(info.Value, CardBasePrm.ClanType.NONE); break;
                case "tribe": Tribe = SkillFilterCreator.ParseEnum(info.Value, CardBasePrm.TribeType.ALL); break;
                case "select_count": SelectCount = int.Parse(info.Value); break;
                case "random_count": RandomCount = int.Parse(info.Value); break;
            }
        }
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(BattlePlayerReadOnlyInfoPair pair, SkillConditionCheckerOption option, SkillOptionValue replaceOption)
    {
        // Any Character other than me, op or both leaves the player list empty, and the filters
        // are then given no players.
        var players = new List<IBattlePlayerReadOnlyInfo>();
        if (Character == "me" || Character == "both")
            players.Add(pair.ReadOnlySelf);
        if (Character == "op" || Character == "both")
            players.Add(pair.ReadOnlyOpponent);

        var result = new List<IReadOnlyBattleCardInfo>();
        foreach (var filter in _filters)
        {
            foreach (var card in filter.Filtering(players, option))
            {
                // Contains is a linear search, which keeps the result free of duplicates at a cost
                // that grows with the square of the card count.
                if (card != null && !result.Contains(card))
                    result.Add(card);
            }
        }
        foreach (var filter in _exceptFilters)
        {
            // The except filter's output is fully read before anything is removed. One Remove per
            // card is enough because the result holds no duplicates.
            foreach (var card in filter.Filtering(players, option).ToList())
                result.Remove(card);
        }
        // Each card filter receives the previous filter's output together with replaceOption, so
        // their order of addition changes the outcome.
        IEnumerable<IReadOnlyBattleCardInfo> narrowed = result.Where(IsMatchKind).ToList();
        foreach (var filter in _cardFilters)
            narrowed = filter.Filtering(narrowed, replaceOption).ToList();
        return narrowed;
    }

    private bool IsMatchKind(IReadOnlyBattleCardInfo card)
    {
        // all, or any value not listed, skips the kind check.
        switch (CardType)
        {
            case "unit": if (!card.IsUnit) return false; break;
            // field also accepts a BattleCardBase whose IsChantField is true.
            case "field": if (!card.IsField && !(card is BattleCardBase && ((BattleCardBase)card).IsChantField)) return false; break;
            case "spell": if (!card.IsSpell) return false; break;
            case "class": if (!card.IsClass) return false; break;
            case "unit_and_class": if (!card.IsUnit && !card.IsClass) return false; break;
        }
        // NONE and ALL mean no clan or tribe limit.
        if (Clan != CardBasePrm.ClanType.NONE && card.BaseParameter.Clan != Clan)
            return false;
        if (Tribe != CardBasePrm.TribeType.ALL && !card.IsTribe(Tribe))
            return false;
        return true;
    }
}
