/*
 * Pairs header data with a competition finish detail that extends the shared match-finish data
 * with a champion flag, created once in the constructor.
 */
namespace Wizard {
  public class CompetitionBattleFinish : HeaderData {
    public CompetitionBattleFinishDetail DetailData { get; }

    public CompetitionBattleFinish() : base() {
      DetailData = new CompetitionBattleFinishDetail();
    }
  }

  public class CompetitionBattleFinishDetail : MatchFinishBase {
    // 優勝かどうか.
    public bool IsChampion { get; set; }
  }
}
