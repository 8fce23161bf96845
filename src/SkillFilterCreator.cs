/*
 * Maps the keywords in skill master data to filter and checker objects, and splits single "key op
 * value" pieces. SkillCreator passes each zone keyword to SetupTarget or SetupExceptTarget and
 * each condition string to SetupCondition. These methods parse or look up the keyword and add the
 * matching object to the collection the skill keeps. ContentInfo.Parse splits a piece into key,
 * operator and value, and ContentInfo.ToString joins them back, so the two round-trip apart from
 * trimmed spaces. ContentKeyword with ToStringCustom gives the text keys that option lookups use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Builds the target filters and condition checkers a skill's master data names. A target text
/// such as "character=op&amp;target=inplay&amp;card_type=unit&amp;select_count=1" picks the players
/// (character), the zones (target, one filter each, split by '|') and narrows the cards; a
/// condition text such as "wrath=true&amp;play_count&gt;=2" is a list of checks that must all hold.
/// </summary>
public static class SkillFilterCreator
{
    /// <summary>
    /// The keywords of skill options, targets and conditions. A leading '_' only keeps a keyword
    /// that is a C# word (ToStringCustom drops it).
    /// </summary>
    public enum ContentKeyword
    {
        _true,
        _false,
        none,
        v,
        type,
        add,
        add_damage,
        set_damage,
        add_offense,
        add_life,
        damage,
        heal,
        draw,
        count,
        card_id,
        card_type,
        clan,
        tribe,
        owner,
        character,
        target,
        except,
        select_count,
        random_count,
        skill,
        summon_token,
        is_open,
        is_evolve,
        ignore_vibration,
        invalid_ability,
        inplay,
        hand_other_self,
        mission_info,
        add_rally_count,
        gain_skybound_art_count,
        gain_super_skybound_art_count,
        gain_union_burst_count,
        turn_damage_count,
        turn_enhance_card_count,
        turn_heal_count,
        turn_skill_return_card_count,
        duplicate_ban,
        duplicate_ban_self,
    }

    public static string ToStringCustom(this ContentKeyword keyword)
    {
        // TrimStart drops every leading underscore, so _true gives "true", while names such as
        // add_damage keep their inner underscores.
        return keyword.ToString().TrimStart('_');
    }

    /// <summary>
    /// One "key=value" (or "key&gt;=value") piece of a skill text.
    /// </summary>
    public class ContentInfo
    {
        public string Key { get; private set; }

        /// <summary>
        /// Operator is empty when the piece has no comparison outside braces, and Value is then
        /// empty too.
        /// </summary>
        public string Operator { get; private set; }

        public string Value { get; private set; }

        public ContentInfo(string key, string op, string value)
        {
            Key = key;
            Operator = op;
            Value = value;
        }

        /// <summary>
        /// The parts are joined with no spaces, so a piece parsed from " play_count &gt;= 2 " reads
        /// back as "play_count&gt;=2", the form SkillBuildInfo stores and SetupCondition parses
        /// again.
        /// </summary>
        public override string ToString()
        {
            return Key + Operator + Value;
        }

        /// <summary>
        /// Splits "key op value" at the first comparison operator outside braces.
        /// </summary>
        public static ContentInfo Parse(string text)
        {
            // depth counts open braces so operator characters inside a brace quantity are passed
            // over; in "{me.inplay.unit.count}>=3" the split comes at the '>' after the closing
            // brace.
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '{') depth++;
                else if (ch == '}') depth--;
                else if (depth == 0 && (ch == '=' || ch == '<' || ch == '>' || ch == '!'))
                {
                    // Takes the first entry of SkillCompareFuncCreator.Operators that matches the
                    // text at i, so the order of that list decides between operators that start
                    // with the same character; First throws when no entry matches.
                    string op = SkillCompareFuncCreator.Operators.First(o => string.CompareOrdinal(text, i, o, 0, o.Length) == 0);
                    // The value starts after the full length of the chosen operator, and key and
                    // value are trimmed separately.
                    return new ContentInfo(text.Substring(0, i).Trim(), op, text.Substring(i + op.Length).Trim());
                }
            }
            // A piece with no operator outside braces becomes a bare key, e.g. "none" gives key
            // "none" with an empty operator and value.
            return new ContentInfo(text.Trim(), "", "");
        }
    }

    /// <summary>
    /// The target filter for a zone keyword.
    /// </summary>
    public static ISkillTargetFilter CreateTargetFilter(string key, BattleCardBase ownerCard)
    {
        // Keys match exactly and case-sensitively, and each call builds a new filter object, so
        // two keys give two independent filters.
        switch (key)
        {
            case "self": return new SkillTargetSelfFilter(ownerCard);
            case "inplay": return new SkillTargetInPlayFilter();
            case "inplay_self": return new SkillTargetInPlaySelfFilter(ownerCard);
            case "inplay_other_self": return new SkillTargetInPlayOtherSelfFilter(ownerCard);
            case "inplay_newer_other_self": return new SkillTargetNewerInPlayOtherSelfFilter(ownerCard);
            case "inplay_self_and_class": return new SkillTargetInplaySelfAndClassFilter(ownerCard);
            case "inplay_and_hand": return new SkillTargetInplayAndHandFilter();
            case "hand": return new SkillTargetHandFilter();
            case "hand_self": return new SkillTargetHandSelfFilter(ownerCard);
            case "hand_other_self": return new SkillTargetHandOtherSelfFilter(ownerCard);
            case "hand_other_oldest": return new SkillTargetHandOtherOldestFilter(ownerCard);
            case "deck": return new SkillTargetDeckFilter();
            case "deck_self": return new SkillTargetDeckSelfFilter(ownerCard);
            case "battle_start_deck": return new SkillTargetBattleStartDeckFilter();
            case "cemetery": return new SkillTargetCemeteryFilter();
            case "necromance": return new SkillTargetNecromanceFilter();
            case "played_card": return new SkillTargetPlayedCardFilter();
            case "summoned_card": return new SkillTargetSummonedCardFilter();
            case "skill_summoned_card": return new SkillTargetSkillSummonedCardFilter();
            case "attacker": return new SkillTargetAttackerFilter();
            case "be_attacked": return new SkillTargetBeAttackedFilter();
            case "other_than_be_attacked": return new SkillTargetOtherThanBeAttackedFilter();
            case "fight_target": return new SkillTargetFightTargetFilter(ownerCard);
            case "destroyed_card": return new SkillTargetDestroyedCardFilter();
            case "destroyed_card_list": return new SkillTargetDestroyedCardListFilter();
            case "destroyed_this_turn_card_list": return new SkillTargetDestroyedThisTurnCardListFilter();
            case "destroyed_when_destroy_card_list": return new SkillTargetDestroyedWhenDestroyCardListFilter();
            case "discard_this_turn_card_list": return new SkillTargetDiscardThisTurnCardListFilter();
            case "banished_card": return new SkillTargetBanishedCardFilter();
            case "hand_banished_card": return new SkillTargetHandBanishedCardFilter();
            case "inplay_banished_card": return new SkillTargetInplayBanishedCardFilter();
            case "evolution_card": return new SkillTargetEvolutionCardFilter();
            case "evolved_card_list": return new SkillTargetEvolvedCardListFilter();
            case "enhance_card": return new SkillTargetEnhanceCardfilter();
            case "accelerated_card": return new SkillTargetAcceleratedCardfilter();
            case "crystallized_card": return new SkillTargetCrystallizedCardfilter();
            case "return_card": return new SkillTargetReturnCardFilter();
            case "cant_attack_all_return_card": return new SkillTargetCantAttackAllReturnCardFilter();
            case "healing_card": return new SkillTargetHealingCardFilter();
            case "received_damage_card": return new SkillTargetReceivedDamageCardFilter();
            case "give_damage_card": return new SkillTargetGiveDamageCardFilter();
            case "burial_rite_card": return new SkillTargetBurialRiteCardFilter();
            case "burial_rite_card_list": return new SkillTargetBurialRiteCardListFilter();
            case "burial_rite_this_turn_card_list": return new SkillTargetBurialRiteThisTurnCardListFilter();
            case "reanimated_this_turn_card_list": return new SkillTargetReanimatedThisTurnCardListFilter();
            case "inplay_metamorphosed_cards": return new SkillTargetInplayMetamorphosedCardsFilter();
            case "fusion_ingredient_cards": return new SkillTargetFusionIngredientCardsFilter();
            case "fusion_ingrediented_this_turn_card_list": return new SkillTargetFusionIngredientedThisTurnCardList();
            case "fusion_ingrediented_card_list_include_this_fusion": return new SkillTargetFusionIngredientedCardListIncludeThisFusion(ownerCard);
            case "game_fusion_ingrediented_cards": return new SkillTargetGameFusionIngredientedCards();
            case "game_fusion_ingrediented_and_discard_cards": return new SkillTargetGameFusionIngredientedAndDiscardCards();
            // "none" still returns a filter object rather than null, so callers add it like any
            // other filter.
            case "none": return new SkillTargetNullFilter();
        }
        // A key not in the table may carry a parameter after this prefix; the rest of the key is
        // handed to the filter, e.g. "through_fusion_ingrediented_card_abc" passes "abc".
        if (key.StartsWith("through_fusion_ingrediented_card_"))
            return new SkillTargetThroughFusionIngredientedCardFilter(ownerCard, key.Substring("through_fusion_ingrediented_card_".Length));
        // Any other key stops the skill's build with an exception, not with a skill that has no
        // target.
        throw new ArgumentException("unknown skill target: " + key);
    }

    /// <summary>
    /// The narrowing filter a keyword names, or null when the keyword names a zone.
    /// </summary>
    public static ISkillCardFilter CreateCardFilter(string key)
    {
        // Only not_unique_base_card_id names a card filter; every other key returns null and is
        // treated as a zone.
        switch (key)
        {
            case "not_unique_base_card_id": return new SkillTargetNotUniqueBaseCardIdFilter();
        }
        return null;
    }

    /// <summary>
    /// Adds the filter of a zone keyword to a skill's target filters.
    /// </summary>
    public static void SetupTarget(ApplySkillTargetFilterCollection collection, string targetKey, BattleCardBase ownerCard, SkillBase skill)
    {
        // The card-filter check runs first, so a card-filter keyword never reaches
        // CreateTargetFilter and is added as narrowing, not as a zone.
        var cardFilter = CreateCardFilter(targetKey);
        if (cardFilter != null)
        {
            collection.AddCardFilter(cardFilter);
            return;
        }
        collection.Add(CreateTargetFilter(targetKey, ownerCard));
    }

    /// <summary>
    /// Except keys skip the card-filter lookup and go straight to CreateTargetFilter, so each one
    /// must be a zone keyword it knows, or the build throws.
    /// </summary>
    public static void SetupExceptTarget(ApplySkillTargetFilterCollection collection, string targetKey, BattleCardBase ownerCard, SkillBase skill)
    {
        collection.AddExcept(CreateTargetFilter(targetKey, ownerCard));
    }

    /// <summary>
    /// Adds the checker of one condition ("wrath=true", "play_count&gt;=2",
    /// "{me.inplay.unit.count}&gt;=3") to a skill's conditions.
    /// </summary>
    public static void SetupCondition(ConditionSkillFilterCollection collection, string condKey, BattleCardBase ownerCard, SkillBase skill)
    {
        // condKey is one space-trimmed piece saved by SkillBuildInfo, parsed here again into key,
        // operator and value.
        var info = ContentInfo.Parse(condKey);
        switch (info.Key)
        {
            // "none" adds no checker, so a skill whose only condition is none keeps an empty
            // condition collection.
            case "none":
                return;
            // These checkers get only the value, so the operator written in the piece does not
            // reach them.
            case "wrath":
                collection.Add(new SkillConditionWrath(info.Value));
                return;
            case "awake":
                collection.Add(new SkillConditionAwake(info.Value));
                return;
            case "resonance":
                collection.Add(new SkillConditionResonance(info.Value));
                return;
            // berserk and half_life share one checker.
            case "berserk":
            case "half_life":
                collection.Add(new SkillConditionHalfLife(info.Value));
                return;
            case "trigger":
                collection.Add(new SkillConditionTrigger(ownerCard, info.Value));
                return;
            case "play_count":
                // int.Parse throws on a value that is not a number, so play_count takes a literal
                // count and not a brace quantity; "play_count>=2" gives count 2 together with the
                // parsed operator.
                collection.Add(new SkillConditionPlayCount(int.Parse(info.Value), info.Operator));
                return;
        }
        // Every other key, a brace quantity such as "{me.inplay.unit.count}>=3" included, goes to
        // SkillConditionCompare with the whole parsed piece.
        collection.Add(new SkillConditionCompare(info, ownerCard, skill));
    }

    /// <summary>
    /// Parses case-insensitively and returns defaultValue when the text does not parse as T;
    /// Enum.TryParse also accepts numeric text.
    /// </summary>
    public static T ParseEnum<T>(string text, T defaultValue) where T : struct
    {
        T value;
        return Enum.TryParse(text, true, out value) ? value : defaultValue;
    }
}
