using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The actions of a network battle kept for its record since the last send: skills register
/// what they did (buffs, spellboosts...), and the sender takes them with the next operation.
/// </summary>
public class RegisterActionManager
{
    private readonly NetworkBattleManagerBase _battleMgr;
    private readonly List<RegisterActionBase> _actions = new List<RegisterActionBase>();

    public RegisterActionManager(NetworkBattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
    }

    public IList<RegisterActionBase> Actions { get { return _actions; } }

    public void Add(RegisterActionBase action)
    {
        if (action != null && !_battleMgr.IsRecovery)
            _actions.Add(action);
    }

    /// <summary>Takes the kept actions as the record writes them, and forgets them.</summary>
    public List<Dictionary<string, object>> TakeRecords()
    {
        var records = _actions.Select(a => a.ToRecord()).ToList();
        _actions.Clear();
        return records;
    }

    public void Clear()
    {
        _actions.Clear();
    }
}
