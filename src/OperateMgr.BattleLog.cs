using System;
using Wizard.Battle.Replay;
using Wizard.Battle.UI;

/// <summary>
/// The battle log's rows as they are made and changed, sent out so a replay can record them.
/// </summary>
public partial class OperateMgr
{
    public event Action<NetworkBattleReplayOperationRecorder.RecordBattleLogParameter> OnCreateBattleLog;

    /// <summary>A row changed: its card, whether it is the viewing side's, its type, new value text, summon and dead flags.</summary>
    public event Action<BattleCardBase, bool, LogType, string, bool, bool> OnUpdateBattleLog;

    public event Action<BattleCardBase, bool, LogType, LogType> OnUpdateBattleLogType;

    public event Action<BattleCardBase, bool, LogType, bool> OnUpdateBattleLogIsNecromance;

    public void CallOnCreateBattleLog(NetworkBattleReplayOperationRecorder.RecordBattleLogParameter parameter)
    {
        if (OnCreateBattleLog != null)
        {
            OnCreateBattleLog(parameter);
        }
    }

    public void CallOnUpdateBattleLog(BattleCardBase card, bool isSelf, LogType type, string valueText, bool isSummon = false, bool isDead = false)
    {
        if (OnUpdateBattleLog != null)
        {
            OnUpdateBattleLog(card, isSelf, type, valueText, isSummon, isDead);
        }
    }
}
