/// <summary>
/// Wraps the matching detail payload in its data field.
/// </summary>
public class DoMatchingData : HeaderData
{
	public DoMatchingDetail data;
}
