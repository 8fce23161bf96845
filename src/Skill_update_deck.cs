/*
 * Adds new cards at random places in the owner's deck. The ids from "card_id" are repeated "count"
 * times, and the deck-change event is told the deck size from before the inserts, together with
 * the cards that were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Shuffles new cards into the owner's deck: "card_id" lists the ids (split by ','), "count"
/// repeats the list. The deck-change skills hear of it.
/// </summary>
public class Skill_update_deck : SkillBase
{
    public Skill_update_deck(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        // OPTION_NULL is the default, so a skill with no "card_id" option has no ids to add.
        var ids = SkillOptionValue.ParseOptionTokenID(OptionValue.GetOption(SkillFilterCreator.ContentKeyword.card_id, OPTION_NULL));
        int count = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 1);
        var player = SkillPrm.selfBattlePlayer;
        var deck = player.DeckCardList;
        int before = deck.Count;
        var random = new Random();
        var added = new List<BattleCardBase>();
        // The ids repeat as a whole list: ids [a, b] with count 2 add a, b, a, b, and a count of 0
        // adds nothing.
        foreach (var id in Enumerable.Range(0, count).SelectMany(_ => ids))
        {
            var card = player.CreateNextIndexCard(id);
            card.Place = BattleCardBase.CardPlace.Deck;
            // Next(deck.Count + 1) picks an index from 0 to Count, so the bottom of the deck is a
            // possible place too. The range grows by one after each insert.
            deck.Insert(random.Next(deck.Count + 1), card);
            added.Add(card);
        }
        IsActivity = added.Count > 0;
        if (added.Count > 0)
            player.CallOnChangeDeckAfterEvent(before, parameter.skillProcessor, added);
        return CreateSkillEffect(SkillPrm.resourceMgr, added);
    }
}
