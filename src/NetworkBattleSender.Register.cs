using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A sender that also carries, with each play action, what the battle registered since the last
/// send (the register's records and the skills still waiting for approval).
/// </summary>
public partial class NetworkBattleSender
{
    public const string KEY_REGISTER_ACTIONS = "register_actions";
    public const string KEY_UNAPPROVED_SKILLS = "unapproved_skills";

    private RegisterActionManager _registerActionManager;
    private List<RegisterUnapproved> _registerUnapprovedList;
    private NetworkConsistency _networkConsistency;

    public NetworkBattleSender(NetworkBattleManagerBase battleMgr, RegisterActionManager registerActionManager, List<RegisterUnapproved> registerUnapprovedList, NetworkConsistency networkConsistency)
        : this(battleMgr)
    {
        _registerActionManager = registerActionManager;
        _registerUnapprovedList = registerUnapprovedList;
        _networkConsistency = networkConsistency;
    }

    /// <summary>Adds the registered records and unapproved skills to a play action, and forgets them.</summary>
    private void AttachRegistered(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> info)
    {
        if (uri != NetworkBattleDefine.NetworkBattleURI.PlayActions)
            return;
        if (_registerActionManager != null && _registerActionManager.Actions.Count > 0)
            info[KEY_REGISTER_ACTIONS] = _registerActionManager.TakeRecords();
        if (_registerUnapprovedList != null && _registerUnapprovedList.Count > 0)
        {
            info[KEY_UNAPPROVED_SKILLS] = _registerUnapprovedList.Select(u => (object) u.Skill.SkillPrm.ownerCard.Index).ToList();
            _registerUnapprovedList.Clear();
        }
    }
}
