using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Replay;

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

    private const string MOVE_TURN_BUTTON_PATH = "Prefab/UI/Replay/BtnMoveTurn";
    private const string MOVE_TURN_WINDOW_PATH = "Prefab/UI/Replay/ReplayMoveTurnWindow";
    private const string MOVE_TURN_ITEM_PATH = "Prefab/UI/Replay/ReplayMoveTurnItem";
    /// <summary>The speed the record plays at up to the turn moved to.</summary>
    private const int MOVE_TURN_SPEED = 20;

    /// <summary>The recorded turn start (counted from 1, both sides') that a move replays the record up to; kept over the replay's restart.</summary>
    private static int s_moveTurnTarget;

    private int _moveTurnTarget;

    /// <summary>The recorded turn starts played so far.</summary>
    public int PlayedTurnCount { get; private set; }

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

    /// <summary>
    /// The move-turn button and dialog, hidden until the mulligan is over; a replay restarted by a move
    /// plays its record fast up to the turn moved to.
    /// </summary>
    private void CreateMoveTurnUI()
    {
        GameObject parent = UIManager.GetInstance().getCamera().gameObject;
        PrefabMgr prefabMgr = GameMgr.GetIns().GetPrefabMgr();
        prefabMgr.Load(MOVE_TURN_BUTTON_PATH);
        MoveTurnBtn = NGUITools.AddChild(parent, prefabMgr.Get(MOVE_TURN_BUTTON_PATH)).GetComponent<UIButton>();
        MoveTurnBtn.gameObject.SetActive(false);
        MoveTurnBtn.onClick.Add(new EventDelegate(OpenMoveTurnDialog));
        prefabMgr.Load(MOVE_TURN_WINDOW_PATH);
        MoveTurnWindow = NGUITools.AddChild(parent, prefabMgr.Get(MOVE_TURN_WINDOW_PATH)).GetComponent<ReplayMoveTurnWindow>();
        MoveTurnWindow.gameObject.SetActive(false);

        _moveTurnTarget = s_moveTurnTarget;
        s_moveTurnTarget = 0;
        if (_moveTurnTarget > 0)
        {
            IsMoveTurnScheduled = true;
            UIManager.GetInstance().StartCoroutine(PlayToMoveTurn());
        }
    }

    /// <summary>The turn list: one item for each recorded turn start (made in the open dialog, so each item's own set-up comes first), the current one in view.</summary>
    private void OpenMoveTurnDialog()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        List<bool> turns = RecordedTurnSides();
        SetActiveMoveTurnDialog(true);
        ReplayMoveTurnPanel panel = MoveTurnWindow.InnerPanel.GetComponent<ReplayMoveTurnPanel>();
        UIGrid grid = panel.LogGrid;
        if (grid.transform.childCount == 0)
        {
            GameMgr.GetIns().GetPrefabMgr().Load(MOVE_TURN_ITEM_PATH);
            int selfTurn = 0, opponentTurn = 0;
            for (int i = 0; i < turns.Count; i++)
            {
                int turn = i + 1;
                var item = NGUITools.AddChild(grid.gameObject, GameMgr.GetIns().GetPrefabMgr().Get(MOVE_TURN_ITEM_PATH)).GetComponent<ReplayMoveTurnItem>();
                item.Label.text = BattleLogUtility.BuildTextTurn(turns[i], turns[i] ? ++selfTurn : ++opponentTurn);
                item.Button.onClick.Add(new EventDelegate(() => MoveTurn(turn)));
            }
            grid.Reposition();
            // The list opens at its top, the first turn.
            panel.ScrollView.ResetPosition();
        }
        MoveTurnWindow.Show();
        MoveTurnWindow.AdjustScrollPosition(PlayedTurnCount, turns.Count);
    }

    /// <summary>Whose each recorded turn start is (true: the player's), in the record's order.</summary>
    private static List<bool> RecordedTurnSides()
    {
        var sides = new List<bool>();
        string directory = Wizard.Battle.Replay.NetworkBattleReplayOperationRecorder.RecordDirectoryPath + GameMgr.GetIns().GetDataMgr().BattleId;
        string fileName = Directory.Exists(directory) ? Directory.GetFiles(directory, "*", SearchOption.AllDirectories).FirstOrDefault(x => x.Contains("replay_network.json")) : null;
        JsonData groups = ReadJson(fileName);
        for (int g = 0; groups != null && g < groups.Count; g++)
        {
            for (int o = 0; o < groups[g].Count; o++)
            {
                JsonData operation = groups[g][o];
                var param = operation.Keys.ToDictionary(k => k, k => operation[k].IsArray ? (object)Enumerable.Range(0, operation[k].Count).Select(n => (object)operation[k][n]).ToList() : operation[k]);
                NetworkBattleReceiver.ReplayReceiveData data = NetworkBattleReceiver.CreateReplayReceiveData(param);
                if (data.Operation == NetworkBattleReceiver.ReplayOperationType.TurnStart)
                {
                    sides.Add(data.isSelf);
                }
            }
        }
        return sides;
    }

    /// <summary>
    /// A move to a recorded turn: the replay's battle is released (as a retire leaves it) and the replay starts
    /// again from its record, which it plays fast up to that turn's start (IsMoveTurnScheduled), then on as before.
    /// </summary>
    private void MoveTurn(int turn)
    {
        s_moveTurnTarget = turn;
        MoveTurnWindow.Hide();
        SetActiveMoveTurnDialog(false);
        ResetSkipStatus();
        ReplayController._replayDataHandler.Stop();
        BattleCoroutine.GetInstance().StopAllCoroutines();
        ToolboxGame.RealTimeNetworkAgent.DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.Replay);
        string battleId = GameMgr.GetIns().GetDataMgr().BattleId;
        UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(() =>
            ReplayController.StartPlayReplay(Data.ReplayBattleInfo.ReplayEndBackScene, Data.ReplayBattleInfo.ReplayEndBackSceneParam, true, battleId)));
    }

    /// <summary>The record plays fast while the move is scheduled (its own start sets the speed back once), then at the normal speed.</summary>
    private IEnumerator PlayToMoveTurn()
    {
        while (IsMoveTurnScheduled && BattleManagerBase.GetIns() == this)
        {
            Time.timeScale = MOVE_TURN_SPEED;
            yield return null;
        }
        Time.timeScale = 1;
    }

    /// <summary>A recorded turn start is counted; the one moved to ends the move.</summary>
    private void CountTurnStart()
    {
        PlayedTurnCount++;
        if (IsMoveTurnScheduled && PlayedTurnCount >= _moveTurnTarget)
        {
            IsMoveTurnScheduled = false;
            IsRightAfterMoveTurn = true;
        }
    }

    public override void DisposeBattleGameObj()
    {
        base.DisposeBattleGameObj();
        Object.Destroy(MoveTurnBtn.gameObject);
        Object.Destroy(MoveTurnWindow.gameObject);
    }
}
