using Wizard;

public partial class CardDetailUI
{
	/// <summary>The details of the default card master's cards, shown on the given layer.</summary>
	public void Initialize(int DetailLayer)
	{
		Initialize(DetailLayer, CardMaster.CardMasterId.Default);
	}
}
