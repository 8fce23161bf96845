/// <summary>
/// Game-wide numbers. The RPL_COMMAND_* values name the command of an entry the replay recorder
/// writes (under BattleReplayDefine.ReplayCommand.Command); each value is distinct. 18 and 21 are
/// the numbers of two more card removal commands the recorder checks for by number, so no name
/// here takes them.
/// </summary>
public static class GameDefine
{
    public const int RPL_COMMAND_NETWORK_BATTLE_ADD_PP = 1;
    public const int RPL_COMMAND_NETWORK_BATTLE_ADD_BP = 2;
    public const int RPL_COMMAND_NETWORK_BATTLE_ADD_EP_MODIFIER = 3;
    public const int RPL_COMMAND_NETWORK_BATTLE_REMOVE_EP_MODIFIER = 4;
    public const int RPL_COMMAND_NETWORK_BATTLE_DRAW_CARD = 5;
    public const int RPL_COMMAND_NETWORK_BATTLE_TOKEN_DRAW_CARD = 6;
    public const int RPL_COMMAND_NETWORK_BATTLE_DISCARD = 7;
    public const int RPL_COMMAND_NETWORK_BATTLE_DESTROY = 8;
    public const int RPL_COMMAND_NETWORK_BATTLE_BANISH = 9;
    public const int RPL_COMMAND_NETWORK_BATTLE_VANISH = 10;
    public const int RPL_COMMAND_NETWORK_BATTLE_SKILL_DESTROY_OR_BANISH = 11;
    public const int RPL_COMMAND_NETWORK_BATTLE_SKILL_RETURN = 12;
    public const int RPL_COMMAND_NETWORK_BATTLE_METAMORPHOSE = 13;
    public const int RPL_COMMAND_NETWORK_BATTLE_INDEX_CHANGE = 14;
    public const int RPL_COMMAND_NETWORK_BATTLE_OPEN_CARD = 15;
    public const int RPL_COMMAND_NETWORK_BATTLE_UNITE = 16;
    public const int RPL_COMMAND_NETWORK_BATTLE_GETON = 17;
    public const int RPL_COMMAND_NETWORK_BATTLE_GETOFF = 19;
    public const int RPL_COMMAND_NETWORK_BATTLE_CLEAR_SIDE_LOG = 20;
    public const int RPL_COMMAND_NETWORK_BATTLE_START_SKILL_EFFECT = 22;
    public const int RPL_COMMAND_NETWORK_BATTLE_START_SKILL_EFFECT_VFX = 23;
    public const int RPL_COMMAND_NETWORK_BATTLE_END_SKILL_EFFECT_VFX = 24;
    public const int RPL_COMMAND_NETWORK_CREATE_RESERVATION_CARD = 25;
    public const int RPL_COMMAND_NETWORK_UPDATE_DECK = 26;
}
