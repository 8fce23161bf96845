using System.Net.NetworkInformation;

namespace Wizard
{
    /// <summary>
    /// Writes the state of the connection at a turning point of a network battle (the opening,
    /// the end of a recovery) to the trace log that goes with error reports: both ends' network
    /// status and whether the device has a network at all.
    /// </summary>
    public static class ConnectionReportTrigger
    {
        public static void ConnectionReport(NetworkBattleManagerBase battleMgr)
        {
            var agent = ToolboxGame.RealTimeNetworkAgent;
            string player = agent != null ? agent.PlayerNetworkStatus.State.ToString() : "NoAgent";
            string opponent = agent != null ? agent.OpponentNetworkStatus.State.ToString() : "NoAgent";
            bool isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
            LocalLog.AccumulateTraceLog(string.Format("ConnectionReport turn:{0} recovery:{1} player:{2} opponent:{3} network:{4}",
                battleMgr != null ? battleMgr.CurrentTurn : 0, battleMgr != null && battleMgr.IsRecovery, player, opponent, isNetworkAvailable));
        }
    }
}
