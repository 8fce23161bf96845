using LitJson;
using Wizard;

/// <summary>
/// The two-pick challenge held now: its format (normal, backdraft, chaos, cube...), the chaos
/// leaders offered, its period and card pool, and the announcement that explains it.
/// </summary>
public class ChallengeData
{
	public TwoPickFormat TwoPickFormat { get; private set; }
	public int ChaosNum { get; private set; }
	public string StartTime { get; private set; }
	public string EndTime { get; private set; }
	public string CardPoolName { get; private set; }
	public string CardPoolUrl { get; private set; }
	public string AnnounceId { get; private set; }

	public ChallengeData()
	{
		TwoPickFormat = TwoPickFormat.Normal;
		StartTime = string.Empty;
		EndTime = string.Empty;
		CardPoolName = string.Empty;
		CardPoolUrl = string.Empty;
		AnnounceId = string.Empty;
	}

	/// <summary>
	/// From {two_pick_format, chaos_num, start_time, end_time, card_pool_name, card_pool_url,
	/// announce_id}; the times are shown as sent.
	/// </summary>
	public ChallengeData(JsonData data) : this()
	{
		if (data == null || !data.IsObject)
		{
			return;
		}
		TwoPickFormat = (TwoPickFormat)data.GetValueOrDefault("two_pick_format", (int)TwoPickFormat.Normal);
		ChaosNum = data.GetValueOrDefault("chaos_num", 0);
		StartTime = data.GetValueOrDefault("start_time", string.Empty);
		EndTime = data.GetValueOrDefault("end_time", string.Empty);
		CardPoolName = data.GetValueOrDefault("card_pool_name", string.Empty);
		CardPoolUrl = data.GetValueOrDefault("card_pool_url", string.Empty);
		AnnounceId = data.GetValueOrDefault("announce_id", string.Empty);
	}
}
