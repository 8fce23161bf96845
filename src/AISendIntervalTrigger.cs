/// <summary>
/// Replaces the send-data check with an empty body, so calling it does nothing.
/// </summary>
public class AISendIntervalTrigger : SendIntervalTrigger
{
	public override void SendDataCheck(NetworkBattleManagerBase networkBattleManager, NetworkBattleDefine.NetworkBattleURI sendUri)
	{
	}
}
