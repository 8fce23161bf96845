/// <summary>
/// Room matching response carrying battle state, matching state and battle id.
/// </summary>
public class RoomBattleMatching : HeaderData
{
	public RoomBattleMatchingDetail data;
}

public class RoomBattleMatchingDetail
{
	public int battle_state;
	public int matching_state;
    // プレイ中の対戦ID ,ゲーム厳選はなし
	public string battleId;
}
