/// <summary>
/// The answer of practice/finish: the common battle finish detail (class experience, achieved
/// missions and achievements, their rewards).
/// </summary>
public class PracticeFinish : HeaderData
{
	public PracticeFinishDetail data = new PracticeFinishDetail();
}

/// <summary>
/// A practice battle's finish detail; its fields all come from MatchFinishBase.
/// </summary>
public class PracticeFinishDetail : MatchFinishBase
{
	/// <summary>The rewards of the missions the battle achieved.</summary>
	public System.Collections.Generic.List<Wizard.ReceivedReward> Rewards
	{
		get { return _missionRewards; }
	}
}
