/// <summary>
/// Carries a free battle's battle state and matching state as int codes.
/// </summary>
public class FreeBattleFinishDetail
{
	public int battle_state;

	public int matching_state;
}
