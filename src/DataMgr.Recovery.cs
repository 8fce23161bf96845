using LitJson;

/// <summary>
/// The recovery file's contents kept for the finish tasks of a resumed battle, which send it to
/// the server as recovery_data; GameMgr clears it when a new game flow starts.
/// </summary>
public partial class DataMgr
{
	public JsonData RecoveryData { get; private set; }

	public void SetRecoveryData(JsonData recoveryData)
	{
		RecoveryData = recoveryData;
	}
}
