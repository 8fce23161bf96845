/*
 * Shows a gathering's tournament brackets: one for single elimination, or winners and losers
 * brackets for double elimination. Show sets the rule label, then fetches the player's own info
 * and the tournament data in sequence. Setup picks the cell to focus in each bracket and the
 * starting tab, preloads the images the brackets need, and clones the hidden template once per
 * bracket. Bracket index matches the DoubleTab value (0 winners, 1 losers), and only the bracket
 * whose index equals _doubleTab starts visible. OnDestroy releases the preloaded asset group.
 */
using Cute;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    public class GatheringTournament : MonoBehaviour
    {
        [SerializeField]
        GameObject _originalTournament;
        [SerializeField]
        GameObject _tournamentRoot;
        [SerializeField]
        UILabel _ruleLabel;
        [SerializeField]
        GameObject _singleRoot;
        [SerializeField]
        GameObject _doubleRoot;
        [SerializeField]
        UIButton _winnersButton;
        [SerializeField]
        UIButton _losersButton;
        [SerializeField]
        GameObject _messageRoot;
        [SerializeField]
        UILabel _messageLabel;

        /// <summary>
        /// One controller per TournamentData, in the same order; null until asset loading finishes.
        /// </summary>
        List<TournamentController> _tournamentControllers;
        List<TournamentData> _tournamentDataList;

        /// <summary>
        /// Set in Setup and released in OnDestroy; stays null if tournament data never arrived.
        /// </summary>
        List<string> _resourceList;

        enum DoubleTab
        {
            Winners = 0,
            Losers,
        }
        DoubleTab _doubleTab;

        public void Show(GatheringInfo info,GatheringJoining parent)
        {
            // フォーマットアイコンのアトラス切り替え
            UIManager.GetInstance().AttachAtlas(this.gameObject, true);

            _originalTournament.SetActive(false);
            _singleRoot.SetActive(false);
            _doubleRoot.SetActive(false);

            // ルール、形式の表示
            _ruleLabel.text = 
                RoomMatch.RoomRuleSetting.GetWinTypeString(info.Rule.BattleParameterInstance.Rule) + "  " +
                FormatBehaviorManager.GetFormatName(info.Rule.BattleParameterInstance.DeckFormat)
                ;

            // トーナメントの情報取得
            GatheringGetSelfInfoTask selfInfoTask = new GatheringGetSelfInfoTask(true);
            // The self-info result code is not checked; the tournament request starts whatever it
            // returned.
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(selfInfoTask, (Cute.NetworkTask.ResultCode resultCode) =>
            {
                GatheringTournamentInfoTask task = new GatheringTournamentInfoTask();
                StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode result) =>
                {
                    // リザルトによらず情報はあるので
                    if (task.TournamentDataList != null)
                    {
                        Setup(task.TournamentDataList, info);
                    }
                    else
                    {
                        // SetMessage hides the bracket root, so a failed fetch shows only this
                        // text.
                        SetMessage(Data.SystemText.Get("Gathering_Tournament_0009"));
                    }
                }));
            }));
        }

        void Setup(List<TournamentData> tournamentDataList,GatheringInfo info)
        {
            _tournamentDataList = tournamentDataList;

            _tournamentRoot.SetActive(true);
            _messageRoot.SetActive(false);

            // 自分のデッキは作成される前提のトーナメント
            // 自分が現在試合中か、自分が次に試合する人か
            // どちらも見つからなければ異常ケースなので観戦、全員表示
            List<TournamentCellData> currentCells;

            // 作成前に開始したら自分のセルを探す
            bool isEntry = !info.OwnerInfo.IsSelf || info.Rule.IsOwnerEntryBattle;
            _doubleTab = GetCurrentTabAndCell(out currentCells, tournamentDataList, isEntry);
            if (isEntry) 
            {
                // 自分のいないトーナメントがある状態で見つからなければ閲覧モードとして再代入する
                if (currentCells.All(c => c == null))
                {
                    _doubleTab = GetCurrentTabAndCell(out currentCells, tournamentDataList, false);
                }
            }

            SetupTournamentType(info.Rule.TournamentType);

            // 画像も先読みする
            _resourceList = CollectResourcePath(tournamentDataList);
            StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_resourceList, () =>
            {
                _originalTournament.SetActive(true);

                // The template is switched on only while cloning so the copies start active, and
                // is switched off again after the loop.
                _tournamentControllers = new List<TournamentController>(tournamentDataList.Count);
                for (int i = 0; i < tournamentDataList.Count; i++)
                {
                    var tournament = NGUITools.AddChild(_tournamentRoot, _originalTournament);
                    TournamentController controller = tournament.GetComponentInChildren<TournamentController>();
                    _tournamentControllers.Add(controller);
                    // currentCells holds exactly one entry per bracket, so index i is always
                    // valid. With a single bracket, _doubleTab is Winners (0), so that bracket is
                    // visible.
                    StartCoroutine(controller.Setup(tournamentDataList[i], currentCells[i], info, i == (int)_doubleTab));
                }
                _originalTournament.SetActive(false);
            },true));
        }

        void SetupTournamentType(GatheringRule.eTournamentType type)
        {
            _singleRoot.SetActive(type == GatheringRule.eTournamentType.SINGLE_ELIMINATION);
            _doubleRoot.SetActive(type == GatheringRule.eTournamentType.DOUBLE_ELIMINATION);

            // Both tab handlers are wired even for single elimination, where _doubleRoot is
            // hidden.
            _winnersButton.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                SetDoubleTab(DoubleTab.Winners);
            }));
            _losersButton.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                SetDoubleTab(DoubleTab.Losers);
            }));

            UpdateDoubleTab();
        }

        // トーナメントで現在戦闘しているセルを見つける
        DoubleTab GetCurrentTabAndCell(out List<TournamentCellData> currentCells, List<TournamentData> tournamentDataList, bool isEntry)
        {
            // For each bracket, rounds are scanned from last to first, and the first matching cell
            // of the latest matching round is taken. A bracket with no match adds null, keeping
            // the list aligned with tournamentDataList.
            currentCells = new List<TournamentCellData>(tournamentDataList.Count);

            foreach (var data in tournamentDataList)
            {
                bool isFind = false;
                for (int i = data.Rounds.Count - 1; i >= 0; --i)
                {
                    foreach (var cell in data.Rounds[i].Cells)
                    {
                        if (IsCurrentCell(cell, isEntry))
                        {
                            currentCells.Add(cell);
                            isFind = true;
                            break;
                        }
                    }
                    if (isFind)
                    {
                        break;
                    }
                }
                if (!isFind)
                {
                    currentCells.Add(null);
                }
            }
            // Choosing a tab needs at least two brackets; with one or none the result is Winners.
            if (currentCells.Count > 1)
            {
                if (currentCells[0] == null)
                {
                    return DoubleTab.Winners;
                }
                // 勝ち、負けタブの消滅条件、現在のセルが決勝戦間近であること
                if (currentCells[0].Round == tournamentDataList[0].Rounds[tournamentDataList[0].Rounds.Count - 2])
                {
                    return DoubleTab.Winners;
                }
                // 1位が負けて上に試合がない かつ 下のブラケットが存在
                else if (currentCells[0].State == TournamentCellData.CellState.Lose && currentCells[1] != null)
                {
                    return DoubleTab.Losers;
                }
                return DoubleTab.Winners;
            }
            return DoubleTab.Winners;
        }

        bool IsCurrentCell(TournamentCellData targetCell, bool isEntry)
        {
            if (targetCell == null)
            {
                return false;
            }

            var state = targetCell.State;

            // Only Unresolved, Active, Win and Lose cells qualify. Outside entry mode any player's
            // cell matches; in entry mode only cells whose ViewerId is the current player's do.
            return (
                state == TournamentCellData.CellState.Unresolved ||
                state == TournamentCellData.CellState.Active ||
                state == TournamentCellData.CellState.Win ||
                state == TournamentCellData.CellState.Lose
                ) && (!isEntry || targetCell.ViewerId == PlayerStaticData.UserViewerID)
                ;
        }

        void UpdateDoubleTab()
        {
            _winnersButton.normalSprite = _doubleTab == DoubleTab.Winners ? "pilltab_02_left_on" : "pilltab_02_left_off";
            _losersButton.normalSprite = _doubleTab == DoubleTab.Losers ? "pilltab_02_right_on" : "pilltab_02_right_off";
        }

        void SetDoubleTab(DoubleTab tab)
        {
            // Reselecting the current tab changes neither sprites nor visibility.
            if(_doubleTab == tab)
            {
                return;
            }
            _doubleTab = tab;
            UpdateDoubleTab();

            // _tournamentControllers is null until the assets load finishes; the controllers built
            // then take their visibility from _doubleTab.
            if (_tournamentControllers == null)
            {
                return;
            }
            for(int i = 0; i < _tournamentControllers.Count; ++i)
            {
                // Visibility follows list index, so this relies on brackets being ordered winners
                // first, then losers.
                _tournamentControllers[i].SetVisible(i == (int)tab);
            }
        }

        List<string> CollectResourcePath(List<TournamentData> dataList)
        {
            var pathList = new List<string>();
            foreach(var data in dataList)
            {
                // Each bracket appends its paths into the one shared list passed by ref.
                data.CollectResourcePath(ref pathList);
            }
            return pathList;
        }

        void OnDestroy()
        {
            // Null when Setup never ran, in which case no group was loaded.
            if (_resourceList != null)
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_resourceList);
                _resourceList.Clear();
            }
        }

        void SetMessage(string message)
        {
            _tournamentRoot.SetActive(false);
            _messageRoot.SetActive(true);
            _messageLabel.text = message;
        }

    }
}
