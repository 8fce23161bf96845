public partial class MyPageItem
{
	/// <summary>Fades the panel out with nothing to call at the end.</summary>
	protected void FadeOutCardPanel(MyPageCardPanel panel)
	{
		FadeOutCardPanel(panel, null);
	}
}
