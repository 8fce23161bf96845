using System.Collections.Generic;

public partial class NetworkBattleReceiver
{
    /// <summary>
    /// A message the receiver itself does not apply (the hand's selections and slides, room
    /// messages...): taken and left alone here; kinds of battle that show them override this.
    /// </summary>
    protected virtual bool ApplyOther(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data)
    {
        return true;
    }
}
