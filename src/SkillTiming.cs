/// <summary>
/// The timings a skill's master data names, at which SkillProcessor activates it.
/// </summary>
public static class SkillTiming
{
    /// <summary>Fanfare: the card was played from hand.</summary>
    public const string WHEN_PLAY = "when_play";
    /// <summary>The card entered play, played or summoned.</summary>
    public const string WHEN_SUMMON = "when_summon";
    /// <summary>Another card of the same side was played.</summary>
    public const string WHEN_PLAY_OTHER = "when_play_other";
    /// <summary>Last words: the card was destroyed in play.</summary>
    public const string WHEN_DESTROY = "when_destroy";
    public const string WHEN_EVOLVE = "when_evolve";
    public const string WHEN_ATTACK = "when_attack";
    public const string WHEN_FIGHT = "when_fight";
    public const string SELF_TURN_START = "self_turn_start";
    public const string SELF_TURN_END = "self_turn_end";
    public const string OP_TURN_START = "op_turn_start";
    public const string OP_TURN_END = "op_turn_end";
    public const string WHEN_CHANGE_DECK = "when_change_deck";
    /// <summary>A spell of the same side was played while the card is in hand (spellboost).</summary>
    public const string SPELL_CHARGE = "spell_charge";
    /// <summary>The card was discarded from hand.</summary>
    public const string WHEN_DISCARD = "when_discard";
}
