/// <summary>
/// アリーナ (2Pick、シールド、コロシアム、大会) のリザルト: バトルの種類のロビーへ戻る
/// </summary>
public class ArenaNextSceneSelector : NextSceneSelectorBase
{
	public ArenaNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	protected override UIManager.ViewScene HomeScene
	{
		get
		{
			// Picks the lobby from the battle type stored in DataMgr: Sealed goes to the sealed
			// screen, the five colosseum types to the colosseum, and the two competition types to
			// the competition lobby.
			switch (GameMgr.GetIns().GetDataMgr().m_BattleType)
			{
				case DataMgr.BattleType.Sealed:
					return UIManager.ViewScene.Sealed;
				case DataMgr.BattleType.ColosseumNormal:
				case DataMgr.BattleType.ColosseumTwoPick:
				case DataMgr.BattleType.ColosseumHof:
				case DataMgr.BattleType.ColosseumWindFall:
				case DataMgr.BattleType.ColosseumAvatar:
					return UIManager.ViewScene.Colosseum;
				case DataMgr.BattleType.CompetitionNormal:
				case DataMgr.BattleType.CompetitionTwoPick:
					return UIManager.ViewScene.CompetitionLobby;
				// Any other battle type, two-pick included, falls back to the two-pick lobby.
				default:
					return UIManager.ViewScene.TwoPick;
			}
		}
	}
}
