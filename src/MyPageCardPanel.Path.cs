public partial class MyPageCardPanel
{
	/// <summary>The panel image's asset path, as asset groups load it.</summary>
	public string GetResourcePath()
	{
		return GetResourcePath(false);
	}
}
