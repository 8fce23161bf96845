/// <summary>
/// Wraps the free battle finish payload in its data field.
/// </summary>
public class FreeBattleFinish : HeaderData
{
	public FreeBattleFinishDetail data;
}
