using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.Card;

/// <summary>
/// "card_type=all": keeps every card the target filters picked.
/// </summary>
public class SkillAllCardFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        return cards.ToList();
    }
}

/// <summary>
/// "clan=forest", "clan!=player": keeps the cards of the clan (or of the other clans); PLAYER
/// stands for the clan of the skill owner's leader. OptionText is the comparison ("=" or "!=").
/// </summary>
public class SkillClanFilter : ISkillCardFilter
{
    public CLAN _clan;

    public string OptionText { get; private set; }

    private readonly BattleCardBase _ownerCard;

    public SkillClanFilter(CLAN clan, string optionText, BattleCardBase ownerCard)
    {
        _clan = clan;
        OptionText = string.IsNullOrEmpty(optionText) ? "=" : optionText;
        _ownerCard = ownerCard;
    }

    private CardBasePrm.ClanType TargetClan
    {
        get
        {
            if (_clan != CLAN.PLAYER)
                return (CardBasePrm.ClanType)(int)_clan;
            var player = _ownerCard != null ? _ownerCard.SelfBattlePlayer : null;
            return player != null && player.Class != null ? player.Class.Clan : CardBasePrm.ClanType.NONE;
        }
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        var clan = TargetClan;
        bool isEqual = OptionText != "!=";
        return cards.Where(c =>
        {
            var card = c as BattleCardBase;
            return card != null && (card.Clan == clan) == isEqual;
        }).ToList();
    }

    /// <summary>The clan filter of a "clan" piece of a target text.</summary>
    public static SkillClanFilter Create(SkillFilterCreator.ContentInfo info, BattleCardBase ownerCard)
    {
        var clan = SkillFilterCreator.ParseEnum(info.Value.ToUpperInvariant(), CLAN.NONE);
        return new SkillClanFilter(clan, info.Operator, ownerCard);
    }
}
