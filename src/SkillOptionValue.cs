using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// A skill's options ("damage=3&amp;card_type=unit"). A value may name a battle quantity in
/// braces, such as "damage={op.inplay.unit.count}" or "mission_info={me.main_place.class.turn}";
/// once SetupFilterVariable has given the battle, reading the value works the quantity out.
/// </summary>
public class SkillOptionValue
{
    private readonly Dictionary<string, string> _options = new Dictionary<string, string>();
    private BattlePlayerReadOnlyInfoPair _pair;
    private BattleCardBase _ownerCard;
    private SkillBase _skill;
    private SkillConditionCheckerOption _checkerOption;

    public SkillOptionValue(string option)
    {
        foreach (var info in SkillCreator.ParseContentInfos(option))
            _options[info.Key] = info.Value;
    }

    public SkillOptionValue(List<SkillFilterCreator.ContentInfo> contentInfos)
    {
        foreach (var info in contentInfos)
            _options[info.Key] = info.Value;
    }

    /// <summary>
    /// Gives the battle the brace quantities are read from, seen from the owner card's side.
    /// </summary>
    public void SetupFilterVariable(BattlePlayerReadOnlyInfoPair pair, BattleCardBase ownerCard, bool isPrePlay, SkillBase skill, SkillConditionCheckerOption option)
    {
        _pair = pair;
        _ownerCard = ownerCard;
        _skill = skill;
        _checkerOption = option;
    }

    public bool HasOption(string key)
    {
        return _options.ContainsKey(key);
    }

    public string GetOption(string key, string defaultValue = null)
    {
        string value;
        return _options.TryGetValue(key, out value) ? value : defaultValue;
    }

    public string GetOption(SkillFilterCreator.ContentKeyword key, string defaultValue = null)
    {
        return GetOption(key.ToStringCustom(), defaultValue);
    }

    public string GetString(SkillFilterCreator.ContentKeyword key, string defaultValue)
    {
        string value = GetOption(key, null);
        if (value == null)
            return defaultValue;
        return value.Contains("{") && _pair != null ? Evaluate(value).ToString() : value;
    }

    /// <summary>
    /// A shield's kind as the log names it, from its type option ("all" when absent and no
    /// default is given): all damage, skill or spell damage; another kind (the next damage) is Null.
    /// </summary>
    public Wizard.Battle.UI.SkillGainType GetShieldSkillGainType(SkillFilterCreator.ContentKeyword key, string defaultValue)
    {
        switch (GetString(key, defaultValue ?? "all"))
        {
            case "all": return Wizard.Battle.UI.SkillGainType.ShieldAll;
            case "skill": return Wizard.Battle.UI.SkillGainType.ShieldSkill;
            case "spell": return Wizard.Battle.UI.SkillGainType.ShieldSpell;
            default: return Wizard.Battle.UI.SkillGainType.Null;
        }
    }

    /// <summary>
    /// Reads a number. A brace quantity is worked out from the battle; a value that is not a
    /// number gives the default.
    /// </summary>
    public int GetInt(SkillFilterCreator.ContentKeyword key, int defaultValue = 0, bool isAllowVariable = true)
    {
        return GetInt(key.ToStringCustom(), defaultValue);
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        string value = GetOption(key, null);
        if (value == null)
            return defaultValue;
        int result;
        if (int.TryParse(value, out result))
            return result;
        if (value.Contains("{") && _pair != null)
            return Evaluate(value);
        return defaultValue;
    }

    /// <summary>
    /// The card ids an option lists ("100011010,100021010" or "100011010|100021010").
    /// </summary>
    public static List<int> ParseOptionTokenID(string text)
    {
        var ids = new List<int>();
        if (string.IsNullOrEmpty(text) || text == SkillBase.OPTION_NULL)
            return ids;
        foreach (var s in text.Split(new[] { ',', '|', ':' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int id;
            if (int.TryParse(s.Trim(), out id))
                ids.Add(id);
        }
        return ids;
    }

    /// <summary>
    /// Works out a value: numbers and brace quantities joined by '+' and '-'.
    /// </summary>
    public int Evaluate(string text)
    {
        int total = 0;
        int sign = 1;
        int i = 0;
        while (i < text.Length)
        {
            char ch = text[i];
            if (ch == '+') { sign = 1; i++; continue; }
            if (ch == '-') { sign = -1; i++; continue; }
            if (char.IsWhiteSpace(ch)) { i++; continue; }
            int term;
            if (ch == '{')
            {
                int end = text.IndexOf('}', i);
                if (end < 0)
                    end = text.Length - 1;
                term = EvaluateVariable(text.Substring(i + 1, end - i - 1));
                i = end + 1;
            }
            else
            {
                int start = i;
                while (i < text.Length && char.IsDigit(text[i]))
                    i++;
                if (start == i)
                {
                    i++;
                    continue;
                }
                term = int.Parse(text.Substring(start, i - start));
            }
            total += sign * term;
            sign = 1;
        }
        return total;
    }

    /// <summary>
    /// A quantity path: the side (me, op, self for the owner card), the zone (inplay, hand,
    /// deck, cemetery, class, main_place), card kinds (unit, field, spell, class) and last the
    /// quantity (count, turn, life, atk, pp, pp_total, play_count, damage_count).
    /// </summary>
    private int EvaluateVariable(string path)
    {
        var parts = path.Split('.').Select(p => p.Trim()).ToList();
        if (parts.Count == 0)
            return 0;
        if (parts[0] == "self")
        {
            if (_ownerCard == null)
                return 0;
            return ReadCardValue(_ownerCard, parts.Count > 1 ? parts[parts.Count - 1] : "atk");
        }
        var player = parts[0] == "op" ? _pair.ReadOnlyOpponent : _pair.ReadOnlySelf;
        string last = parts[parts.Count - 1];
        switch (last)
        {
            case "turn": return player.Turn;
            case "pp": return player.Pp;
            case "pp_total": return player.PpTotal;
            case "ep": return player.Ep;
            case "play_count": return player.GetCurrentTurnPlayCount();
        }
        IEnumerable<IReadOnlyBattleCardInfo> cards = Enumerable.Empty<IReadOnlyBattleCardInfo>();
        string zone = parts.Count > 1 ? parts[1] : "inplay";
        switch (zone)
        {
            case "inplay": cards = player.SkillInfoInPlayCards; break;
            case "hand": cards = player.SkillInfoHandCards; break;
            case "deck": cards = player.SkillInfoDeckCards; break;
            case "cemetery": cards = player.SkillInfoCemeterys; break;
            case "class":
            case "main_place": cards = player.SkillInfoClassAndInPlayCards; break;
        }
        for (int i = 2; i < parts.Count - 1; i++)
        {
            switch (parts[i])
            {
                case "unit": cards = cards.Where(c => c.IsUnit); break;
                case "field": cards = cards.Where(c => c.IsField); break;
                case "spell": cards = cards.Where(c => c.IsSpell); break;
                case "class": cards = cards.Where(c => c.IsClass); break;
                case "evolution": cards = cards.Where(c => c.IsEvolution); break;
            }
        }
        switch (last)
        {
            case "count": return cards.Count();
            case "life": return cards.Sum(c => c.Life);
            case "atk": return cards.Sum(c => c.Atk);
            case "max_life": return cards.Sum(c => c.MaxLife);
            case "cost": return cards.Sum(c => c.Cost);
        }
        return 0;
    }

    private static int ReadCardValue(BattleCardBase card, string name)
    {
        switch (name)
        {
            case "life": return card.Life;
            case "max_life": return card.MaxLife;
            case "cost": return card.Cost;
            case "spell_charge": return card.SpellChargeCount;
            default: return card.Atk;
        }
    }
}
