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

	/// <summary>
	/// Keeps the single battle's recovery file in memory before the file is deleted, so a finish
	/// task sent again still has it.
	/// </summary>
	public void CacheSingleRecovryData()
	{
		string path = Wizard.Battle.Recovery.OperationRecorderBase.RecordDirectoryPath + "recovery_single.json";
		if (System.IO.File.Exists(path))
		{
			RecoveryData = Wizard.Battle.Recovery.RecoveryOperationInfo.ReadRecoveryFile(path);
		}
	}
}
