using System;
using System.Collections.Generic;

public partial class NetworkBattleSender
{
    /// <summary>
    /// Messages go out through the realtime agent running at the time of the send.
    /// </summary>
    partial void GetAgentEmitter(ref Action<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>> emitter)
    {
        emitter = (uri, info) =>
        {
            var agent = Wizard.ToolboxGame.RealTimeNetworkAgent;
            if (agent != null)
                agent.EmitMsgPack(uri, info);
        };
    }
}
