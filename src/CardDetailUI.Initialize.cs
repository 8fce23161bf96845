using Wizard;

public partial class CardDetailUI
{
	/// <summary>The details of the default card master's cards, shown on the given layer.</summary>
	public void Initialize(int DetailLayer)
	{
		Initialize(DetailLayer, CardMaster.CardMasterId.Default);
	}

	//! The red ether held, as its craft panel shows it and the count-up after a craft or destruct runs on it.
	public UILabel RedEtherHaveValueLabel
	{
		get { return _redEtherHaveValueLabel; }
	}

	//! Whether the craft may go ahead (red ether, copies held, not premium): its craft button is enabled only then.
	public bool IsCraftable
	{
		get { return IsAbleToCraft; }
	}

	//! Whether a copy is held to destruct: its destruct button is enabled only then.
	public bool IsDestructible
	{
		get { return IsAbleToDestruct; }
	}
}
