/// <summary>
/// Game-wide numbers. The RPL_COMMAND_* values name the command of an entry the replay recorder
/// writes (under BattleReplayDefine.ReplayCommand.Command). They are the numbers of the replay
/// steps (NetworkBattleReceiver.ReplayOperationType) they record, as the recorder also checks
/// some by number (18 an attack, 21 a buff, both of which can destroy cards); the plain
/// destroy, banish and vanish entries, which have no step of their own, take numbers past the
/// steps'.
/// </summary>
public static class GameDefine
{
    public const int RPL_COMMAND_NETWORK_BATTLE_ADD_PP = (int)NetworkBattleReceiver.ReplayOperationType.AddPp;
    public const int RPL_COMMAND_NETWORK_BATTLE_ADD_BP = (int)NetworkBattleReceiver.ReplayOperationType.AddBp;
    public const int RPL_COMMAND_NETWORK_BATTLE_ADD_EP_MODIFIER = (int)NetworkBattleReceiver.ReplayOperationType.AddEp;
    public const int RPL_COMMAND_NETWORK_BATTLE_REMOVE_EP_MODIFIER = (int)NetworkBattleReceiver.ReplayOperationType.SetEp;
    public const int RPL_COMMAND_NETWORK_BATTLE_DRAW_CARD = (int)NetworkBattleReceiver.ReplayOperationType.Draw;
    public const int RPL_COMMAND_NETWORK_BATTLE_TOKEN_DRAW_CARD = (int)NetworkBattleReceiver.ReplayOperationType.TokenDraw;
    public const int RPL_COMMAND_NETWORK_BATTLE_DISCARD = (int)NetworkBattleReceiver.ReplayOperationType.Discard;
    public const int RPL_COMMAND_NETWORK_BATTLE_SKILL_DESTROY_OR_BANISH = (int)NetworkBattleReceiver.ReplayOperationType.DestroyOrBanish;
    public const int RPL_COMMAND_NETWORK_BATTLE_SKILL_RETURN = (int)NetworkBattleReceiver.ReplayOperationType.Return;
    public const int RPL_COMMAND_NETWORK_BATTLE_METAMORPHOSE = (int)NetworkBattleReceiver.ReplayOperationType.Metamorphose;
    public const int RPL_COMMAND_NETWORK_BATTLE_INDEX_CHANGE = (int)NetworkBattleReceiver.ReplayOperationType.IndexChange;
    public const int RPL_COMMAND_NETWORK_BATTLE_OPEN_CARD = (int)NetworkBattleReceiver.ReplayOperationType.OpenCard;
    public const int RPL_COMMAND_NETWORK_BATTLE_UNITE = (int)NetworkBattleReceiver.ReplayOperationType.Unite;
    public const int RPL_COMMAND_NETWORK_BATTLE_GETON = (int)NetworkBattleReceiver.ReplayOperationType.Geton;
    public const int RPL_COMMAND_NETWORK_BATTLE_GETOFF = (int)NetworkBattleReceiver.ReplayOperationType.Getoff;
    public const int RPL_COMMAND_NETWORK_BATTLE_CLEAR_SIDE_LOG = (int)NetworkBattleReceiver.ReplayOperationType.ClearSideLog;
    public const int RPL_COMMAND_NETWORK_BATTLE_START_SKILL_EFFECT = (int)NetworkBattleReceiver.ReplayOperationType.SkillProcessStart;
    public const int RPL_COMMAND_NETWORK_BATTLE_START_SKILL_EFFECT_VFX = (int)NetworkBattleReceiver.ReplayOperationType.SkillVfxStart;
    public const int RPL_COMMAND_NETWORK_BATTLE_END_SKILL_EFFECT_VFX = (int)NetworkBattleReceiver.ReplayOperationType.SkillVfxEnd;
    public const int RPL_COMMAND_NETWORK_CREATE_RESERVATION_CARD = (int)NetworkBattleReceiver.ReplayOperationType.CreateReservedCard;
    public const int RPL_COMMAND_NETWORK_UPDATE_DECK = (int)NetworkBattleReceiver.ReplayOperationType.UpdateDeck;
    public const int RPL_COMMAND_NETWORK_BATTLE_DESTROY = 100;
    public const int RPL_COMMAND_NETWORK_BATTLE_BANISH = 101;
    public const int RPL_COMMAND_NETWORK_BATTLE_VANISH = 102;
}
