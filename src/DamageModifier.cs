/// <summary>
/// Changes the damage the cards of a side deal through skills: AddDamageInfo adds to it,
/// SetDamageInfo replaces it. A modifier may be limited to a card type ("spell", "unit"...) and a
/// class, and to the owner's own cards.
/// </summary>
public abstract class DamageModifier
{
    public int Value { get; private set; }
    public string CardType { get; private set; }
    public CardBasePrm.ClanType Clan { get; private set; }
    public bool IsAllOwner { get; private set; }
    public int PublishedId { get; private set; }

    protected DamageModifier(int value, string cardType, CardBasePrm.ClanType clan, bool isAllOwner, int publishedId)
    {
        Value = value;
        CardType = cardType;
        Clan = clan;
        IsAllOwner = isAllOwner;
        PublishedId = publishedId;
    }

    public bool IsMatch(BattleCardBase sourceCard, BattleCardBase holder)
    {
        if (sourceCard == null)
            return false;
        if (!IsAllOwner && holder != null && sourceCard.IsPlayer != holder.IsPlayer)
            return false;
        if (Clan != CardBasePrm.ClanType.NONE && sourceCard.Clan != Clan)
            return false;
        switch (CardType)
        {
            case "spell": return sourceCard.IsSpell;
            case "unit": return sourceCard.IsUnit;
            case "field": return sourceCard.IsField || sourceCard.IsChantField;
        }
        return true;
    }

    public abstract int Modify(int damage);
}

public class AddDamageInfo : DamageModifier
{
    public AddDamageInfo(int value, string cardType, CardBasePrm.ClanType clan, bool isAllOwner, int publishedId)
        : base(value, cardType, clan, isAllOwner, publishedId)
    {
    }

    public override int Modify(int damage)
    {
        return damage + Value;
    }
}

public class SetDamageInfo : DamageModifier
{
    public SetDamageInfo(int value, string cardType, CardBasePrm.ClanType clan, bool isAllOwner, int publishedId)
        : base(value, cardType, clan, isAllOwner, publishedId)
    {
    }

    public override int Modify(int damage)
    {
        return Value;
    }
}
