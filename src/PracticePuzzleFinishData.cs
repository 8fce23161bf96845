/// <summary>
/// A practice puzzle battle's finish (practice_puzzle/finish): the common finish detail that
/// PracticePuzzleBattleFinish fills (class experience, achieved info) for the result screen.
/// </summary>
public class PracticePuzzleFinishData : MatchFinishBase
{
	/// <summary>The rewards of the missions the battle achieved.</summary>
	public System.Collections.Generic.List<Wizard.ReceivedReward> Rewards
	{
		get { return _missionRewards; }
	}
}
