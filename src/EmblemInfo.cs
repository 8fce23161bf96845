/// <summary>
/// Wraps the emblem detail payload in its data field.
/// </summary>
public class EmblemInfo : HeaderData
{
	public EmblemInfoDetail data;
}
