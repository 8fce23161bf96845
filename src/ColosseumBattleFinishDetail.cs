/// <summary>
/// Declares no members of its own and inherits every field from MatchFinishBase.
/// </summary>
public class ColosseumBattleFinishDetail : MatchFinishBase
{
}
