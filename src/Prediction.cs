using System.Collections.Generic;

/// <summary>
/// The preview of what the player is about to do: the card acting (played, evolved or
/// transformed) and the cards it would act on, kept while the player points at targets so the
/// screen can show the outcome before the operation is done. Off when the option setting turns
/// the feature off.
/// </summary>
public class Prediction
{
    /// <summary>The option setting: whether previews are shown at all.</summary>
    public static bool _isFeatureEnabled = true;

    private readonly List<BattleCardBase> _selectedCards = new List<BattleCardBase>();

    /// <summary>The card whose operation is previewed (null: nothing previewed).</summary>
    public BattleCardBase ActCard { get; private set; }

    /// <summary>The card the acting card turns into (a transform choice), else null.</summary>
    public BattleCardBase TransformCard { get; private set; }

    /// <summary>The target the player points at now.</summary>
    public BattleCardBase FocusedCard { get; private set; }

    public bool IsEvolve { get; private set; }

    /// <summary>Previews the card's skill on the target pointed at.</summary>
    public void SkillSelect(BattleCardBase actCard, BattleCardBase focusedCard, bool isEvolve)
    {
        ActCard = actCard;
        TransformCard = null;
        FocusedCard = focusedCard;
        IsEvolve = isEvolve;
    }

    /// <summary>Previews the skill of the card the acting card turns into.</summary>
    public void SkillSelectTransform(BattleCardBase actCard, BattleCardBase transformCard, BattleCardBase focusedCard)
    {
        ActCard = actCard;
        TransformCard = transformCard;
        FocusedCard = focusedCard;
        IsEvolve = false;
    }

    public void AddSelectCard(BattleCardBase card)
    {
        if (card != null && !_selectedCards.Contains(card))
            _selectedCards.Add(card);
    }

    /// <summary>The target pointing is over: the picked targets and the pointed one are dropped.</summary>
    public void SkillSelectClear()
    {
        FocusedCard = null;
        _selectedCards.Clear();
    }

    /// <summary>Previews the evolve of a card in play.</summary>
    public void Evolve(BattleCardBase card)
    {
        ActCard = card;
        TransformCard = null;
        FocusedCard = null;
        IsEvolve = true;
        _selectedCards.Clear();
    }

    public void Clear()
    {
        ActCard = null;
        TransformCard = null;
        FocusedCard = null;
        IsEvolve = false;
        _selectedCards.Clear();
    }
}
