using LitJson;

/// <summary>
/// The sealed mode's part of the home and recovery answers ("sealed_info"), kept as sent.
/// </summary>
public partial class ArenaData
{
	public JsonData SealedMyPageResponseJson { get; private set; }

	public Wizard.SealedMyPageResponseData SealedMyPageResponseData { get; private set; } = new Wizard.SealedMyPageResponseData(null);

	//! The sealed run's drawn cards (SealedSelectClassTask's answer).
	public Wizard.SealedData SealedData { get; set; } = new Wizard.SealedData();

	/// <summary>
	/// Keeps the answer's "sealed_info" (null when the answer has none: no sealed event open).
	/// </summary>
	public void SetSealedMyPageResponseData(JsonData data)
	{
		JsonData sealedInfo;
		SealedMyPageResponseJson = data != null && data.IsObject && data.TryGetValue("sealed_info", out sealedInfo) && sealedInfo != null && sealedInfo.IsObject
			? sealedInfo
			: null;
		SealedMyPageResponseData = new Wizard.SealedMyPageResponseData(SealedMyPageResponseJson);
	}
}
