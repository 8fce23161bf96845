using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Small helpers the network, watch, recovery and replay battles share.
/// </summary>
public static class NetworkBattleGenericTool
{
    /// <summary>
    /// The card of one side with the given index, wherever it is (class, deck, hand, field,
    /// cemetery, banished); null when the side has none with it.
    /// </summary>
    public static BattleCardBase GetIndexToCardBase(BattleManagerBase battleMgr, BattlePlayerBase player, int index)
    {
        if (battleMgr == null || player == null)
        {
            return null;
        }
        return battleMgr.GetBattleCardIdx(player.AllCardsWithSkillIngredient, index);
    }

    /// <summary>
    /// The uri a received (or acknowledged) message names under "uri"; an empty string when it has none.
    /// </summary>
    public static string FindDictionaryURI(Dictionary<string, object> objs)
    {
        object uri;
        if (objs == null || !objs.TryGetValue(RealTimeNetworkAgent.RECEIVE_URI, out uri) || uri == null)
        {
            return string.Empty;
        }
        return uri.ToString();
    }

    /// <summary>
    /// Whether the skill is a burial rite: it targets a card to put from the hand into the
    /// cemetery. With includeCardList, skills that take a list of such cards count too.
    /// </summary>
    public static bool IsBurialRite(SkillBase skill, bool includeCardList)
    {
        if (skill == null)
        {
            return false;
        }
        var filter = skill.ApplyingTargetFilter;
        return filter is SkillTargetBurialRiteCardFilter
            || (includeCardList && filter is SkillTargetBurialRiteCardListFilter);
    }

    /// <summary>
    /// Called when the next message is long overdue: writes the effect resources still being
    /// loaded into the last-turn log, so a report shows what the battle was waiting for.
    /// </summary>
    public static void CreateLoadAndPlayEffectVfxLastTurnLog()
    {
        string loading = Wizard.LocalLog.GetLoadResourceLog();
        Wizard.LocalLog.AccumulateLastTraceLog("LoadAndPlayEffectVfx:" + (string.IsNullOrEmpty(loading) ? "none" : loading.Trim()));
    }
}
