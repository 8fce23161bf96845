/*
 * Room match result response; its detail adds nothing to MatchFinishBase.
 */
using Wizard;

/// <summary>
/// バトルの勝敗リザルトを返します。
/// </summary>
public class RoomMatchFinish : HeaderData
{
	public RoomMatchFinishDetail data;
}

public class RoomMatchFinishDetail : MatchFinishBase
{
	
}
