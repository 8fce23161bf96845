using System.Collections.Generic;
using Wizard.Battle.UI;

/// <summary>The replay's move-turn button and dialog, and the recorded battle information of each side.</summary>
public partial class NewReplayBattleMgr
{
    /// <summary>One recorded battle information entry: its master row (by priority), its value and the cards it shows.</summary>
    public class BattleInfoData
    {
        public int Priority;
        public int Value;
        public List<int> DisplayCardIndexList = new List<int>();
        public List<int> DisplayCardIdList = new List<int>();
    }

    public List<BattleInfoData> PlayerBattleInfoData { get; } = new List<BattleInfoData>();
    public List<BattleInfoData> EnemyBattleInfoData { get; } = new List<BattleInfoData>();

    /// <summary>The button that opens the move-turn dialog.</summary>
    public UIButton MoveTurnBtn;

    /// <summary>The dialog for choosing the turn to move to.</summary>
    public ReplayMoveTurnWindow MoveTurnWindow;

    public void SetActiveMoveTurnButton(bool isActive)
    {
        if (MoveTurnBtn != null)
        {
            MoveTurnBtn.gameObject.SetActive(isActive);
        }
    }

    /// <summary>Opens or closes the move-turn dialog; while it is open the move-turn button is hidden.</summary>
    public void SetActiveMoveTurnDialog(bool isActive)
    {
        if (MoveTurnWindow != null)
        {
            MoveTurnWindow.gameObject.SetActive(isActive);
        }
        SetActiveMoveTurnButton(!isActive);
    }
}
