using LitJson;
using Wizard;

/// <summary>
/// An offline-event (convention) tournament as the server lists it: its id and name, whether decks
/// are being entered or games have begun, when deck entry closes, the battle it plays and whether
/// the players may choose who goes first.
/// </summary>
public class ConventionInfo
{
	public enum ConventionStatus
	{
		None = 0,
		DeckEntry = 1,
		GameStart = 2,
		End = 3,
	}

	public string Id { get; private set; }

	public string Name { get; private set; }

	public ConventionStatus Status { get; private set; }

	//! When deck entry closes, as local time text.
	public string DeckEntryLimitText { get; private set; }

	public bool IsSelectableTurn { get; private set; }

	public BattleParameter BattleParameterInstance { get; private set; }

	public ConventionInfo(JsonData data)
	{
		Id = Text(data, "id");
		Name = Text(data, "name");
		int status;
		Status = int.TryParse(Text(data, "status"), out status) ? (ConventionStatus)status : ConventionStatus.None;
		string limit = Text(data, "deck_entry_end_time");
		DeckEntryLimitText = limit.Length > 0 ? ConvertTime.ToLocal(limit, ConvertTime.FORMAT.TIME_DATE_SHORT) : "";
		string selectable = Text(data, "is_selectable_turn");
		IsSelectableTurn = selectable == "1" || selectable.ToLowerInvariant() == "true";
		BattleParameterInstance = BattleParameter.JsonToBattleParameter(data);
	}

	private static string Text(JsonData data, string key)
	{
		if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
		{
			return "";
		}
		return data[key].ToString();
	}
}
