/// <summary>
/// A practice puzzle battle's finish (practice_puzzle/finish): the common finish detail that
/// PracticePuzzleBattleFinish fills (class experience, achieved info) for the result screen.
/// </summary>
public class PracticePuzzleFinishData : MatchFinishBase
{
}
