/// <summary>
/// Wraps the degree detail payload in its data field.
/// </summary>
public class DegreeInfo : HeaderData
{
	public DegreeInfoDetail data;
}
