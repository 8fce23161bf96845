/*
 * Turns the tournament response into one bracket tree per side. Parse hands ResponseData["data"]
 * to ParseTournamentDataList, which first gathers every player's name and emblem into one
 * viewer-id lookup, then builds the winners side from key "1" and the losers side from key "2".
 * ConvertToMatch flattens a side's numbered rounds into Match arrays, and ParseTournamentData
 * walks them from the final backwards: it creates the champion cell, then two child cells for each
 * cell still linked to a match. A cell-to-match-id dictionary, filled by CreateCell, carries those
 * links from one pass to the next, and GetCellState picks each cell's display state.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary> 【新】闘いの祭典：トーナメント表 </summary>
    public class GatheringTournamentInfoTask : BaseTask
    {
        /// <summary> ウィナーズ・ルーザーズデータ </summary>
        public List<TournamentData> TournamentDataList { get; private set; }
        
        /// <summary> コンストラクタ </summary>
        public GatheringTournamentInfoTask()
        {
            type = ApiType.Type.GatheringTournamentInfo;
        }
        
        /// <summary> 受信データ解析 </summary>
        protected override int Parse()
        {
            // On any result other than success the base code is returned at once and
            // TournamentDataList is left untouched.
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }
            
            // A null "data" value yields a null list; otherwise the list holds the winners side
            // first and the losers side second, each only if its key is present.
            TournamentDataList = ParseTournamentDataList(ResponseData["data"]);
            return result;
        }

        /// <summary> 対戦データ一覧解析処理 </summary>
        /// <param name="data">対戦データ</param>
        /// <returns></returns>
        private List<TournamentData> ParseTournamentDataList(JsonData data)
        {
            if (data == null)
            {
                return null;
            }

            // Built once over both sides so that CreateCell can resolve a viewer id from either
            // bracket; id 0 is seeded to an empty name and emblem 0.
            Dictionary<int, (string name, long emblemId)> userInfo = CollectUserInfo(data);
            
            List<TournamentData> tournamentList = new List<TournamentData>();
            // If neither "1" nor "2" is present, the returned list is empty rather than null.
            if (data.TryGetValue("1", out JsonData winnersData))
            {
                tournamentList.Add(ParseTournamentData(winnersData, true, userInfo));
            }
            if (data.TryGetValue("2", out JsonData losersData))
            {
                tournamentList.Add(ParseTournamentData(losersData, false, userInfo));
            }
            
            return tournamentList;
        }
        
        /// <summary> 括りデータ作成 </summary>
        /// <param name="data">配列データ</param>
        /// <param name="isWinners">ウィナーズかルーザーズか・・・trueならウィナーズ</param>
        /// <param name="userInfo">ユーザー情報</param>
        /// <returns></returns>
        private TournamentData ParseTournamentData(JsonData data, bool isWinners, Dictionary<int, (string name, long emblemId)> userInfo)
        {
            // matches[r] holds the matches of round r + 1 in response order; the last array must
            // contain the final as its first entry, so at least one round with one match is
            // required.
            Match[][] matches = ConvertToMatch(data);
            
            // セルと戦績がマッチしてるかのDict
            Dictionary<TournamentCellData, int> cellMatchIdDict = new Dictionary<TournamentCellData, int>();
            
            // 括りデータ作成
            TournamentData tournamentData = new TournamentData();
            // 何戦目かのデータリスト（最終勝者の分だけ1つ多く必要となる。）
            int roundCount = matches.Length + 1;
            // Example: match rounds of 4, 2 and 1 matches give four round slots numbered 1 to 4,
            // and slot 4 receives only the champion cell.
            List<TournamentRoundData> rounds = new List<TournamentRoundData>(roundCount);
            tournamentData.Rounds = rounds;
            // ラウンド作成
            for (int roundNo = 0; roundNo < roundCount; roundNo++)
            {
                TournamentRoundData round = new TournamentRoundData
                {
                    RoundNo = roundNo + 1,
                    Cells = new List<TournamentCellData>(),
                    Watchs = new List<TournamentWatchData>(),
                };
                // ラウンド追加
                rounds.Add(round);
            }

            // 最終戦のマッチ情報取得
            Match finalMatch = matches[matches.Length - 1][0];
            
            // 最終戦勝者のstate作成
            TournamentCellData.CellState finallyWinnerCellState = GetCellState(finalMatch, finalMatch.WinnerViewerId, finalMatch.IsForceLoseWinner);
            // 最終戦勝者のセル作成
            CreateCell(rounds[roundCount - 1], finalMatch.WinnerViewerId, finalMatch.MatchId, finallyWinnerCellState, isWinners, userInfo, cellMatchIdDict).IsTerminal = true;

            // 後ろの戦から順に、戦績に紐づくセルの子供として１つ前の戦のセルを作成します。
            for (int roundIndex = matches.Length - 1; roundIndex >= 0; roundIndex--)
            {
                // Walks from the final back to the first round, giving each linked cell in
                // rounds[roundIndex + 1] two children in rounds[roundIndex]. Only the final winner's cell gets
                // isChampion, and only in the winners bracket.
                Match[] roundMatches = matches[roundIndex]; // 処理している戦の戦績
                // Every cell of the child round was created on the previous pass, or is the
                // champion cell on the first pass, so all linked cells there receive their
                // children now.
                TournamentRoundData childRound = rounds[roundIndex + 1]; // 処理している戦のlist内のindex + 1が、下の戦が格納されてるので取得
                TournamentRoundData round = rounds[roundIndex]; // 上の戦のlist内のindex
				// 上の戦の作成されているセルすべての子供を作成する
                foreach (TournamentCellData childCell in childRound.Cells)
                {
                    // 戦績と紐付いていないセルは飛ばす
                    if (childCell == null || !cellMatchIdDict.ContainsKey(childCell))
                    {
                        // Cells created with match id 0 never enter the dictionary, so first-round
                        // cells and cells with no earlier match end the descent here.
                        continue;
                    }

					// 戦績が一致してる上の戦を探す
                    int matchId = cellMatchIdDict[childCell];
                    // A child's id was found by GetParentMatchId in matches[roundIndex], or is the
                    // final's own id, so it is looked up in this round's matches.
                    Match linkedMatch = roundMatches.FirstOrDefault(m => m.MatchId == matchId);

                    // ラウンド(上の戦)セル作成（下）
                    // 戦績と紐付けて作成
                    TournamentCellData cell1 = CreateCell(round, linkedMatch.ViewerId1, GetParentMatchId(1), GetCellState(linkedMatch, linkedMatch.ViewerId1, linkedMatch.IsForceLose1), false, userInfo, cellMatchIdDict);
                    // 線の向きを設定（下）
                    cell1.Line = TournamentCellData.LineType.Down;
                    // 親のセルを設定
                    cell1.Parent = childCell;
        
					// Only the upper child (cell2) carries the match's reset flag; the lower child
					// always clears it.
					cell1.IsFinalMatchReset = false;
					
                    // ラウンド(上の戦)セル作成（上）
                    // 戦績と紐付けて作成
                    TournamentCellData cell2 = CreateCell(round, linkedMatch.ViewerId2, GetParentMatchId(2), GetCellState(linkedMatch, linkedMatch.ViewerId2, linkedMatch.IsForceLose2), false, userInfo, cellMatchIdDict);
                    // 線の向きを設定（上）
                    cell2.Line = TournamentCellData.LineType.Up;
                    // 親のセルを設定
                    cell2.Parent = childCell;
					
					cell2.IsFinalMatchReset = linkedMatch.IsFinalMatchReset;

                    // 親のセルに子供を設定
                    childCell.Children = new TournamentCellData[]{ cell1, cell2 };
                    
                    // 延長戦かどうか設定
                    round.IsExtraRound = linkedMatch.IsExtra;
                    
                    // 戦闘データが作られていたら、観戦情報を追加
                    if (linkedMatch.RoomId > 0)
                    {
                        // Only matches with a positive display room id get a watch entry, added to
                        // the round that holds their two players.
                        CreateWatch(round, linkedMatch);
                    }
                    
                    // 延長戦の場合、１つ前の戦のセルも作成します。
                    if (linkedMatch.IsExtra)
                    {
                        // roundIndex and matchId are also read by GetParentMatchId, so the cells below
                        // look one round further back. Since the loop steps roundIndex back again, the
                        // pass that would give the extra-round cells children is skipped, and the
                        // next pass uses the pre-extra cells as its child round.
                        roundIndex--;
                        // The pre-extra match is taken as the first entry of the earlier round
                        // instead of being looked up by id; this branch needs the extra round to
                        // have an earlier round to step back to.
                        linkedMatch = matches[roundIndex][0];
                        matchId = linkedMatch.MatchId;
                        // From here cells go into the earlier round; unlike the normal children
                        // they get no Parent and are not put into childCell.Children.
                        round = rounds[roundIndex];
                        
                        // ラウンド(上の戦)セル作成（下）
                        cell1 = CreateCell(round, linkedMatch.ViewerId1, GetParentMatchId(1), GetCellState(linkedMatch, linkedMatch.ViewerId1, linkedMatch.IsForceLose1), false, userInfo, cellMatchIdDict);
                        cell1.Line = TournamentCellData.LineType.Down;
                        // 延長前の戦として設定
                        cell1.IsPreExtra = true;
                        
                        // ラウンド(上の戦)セル作成（上）
                        cell2 = CreateCell(round, linkedMatch.ViewerId2, GetParentMatchId(2), GetCellState(linkedMatch, linkedMatch.ViewerId2, linkedMatch.IsForceLose2), false, userInfo, cellMatchIdDict);
                        cell2.Line = TournamentCellData.LineType.Up;
                        // 延長前の戦として設定
                        cell2.IsPreExtra = true;

                        if (linkedMatch.RoomId > 0)
                        {
                            CreateWatch(round, linkedMatch);
                        }
                    }

                    /// <summary> ラウンドviewerと紐づく対応するマッチIdを取得 </summary>
                    /// <param name="parentMatchUserIndex">上か下か</param>
                    int GetParentMatchId(int parentMatchUserIndex)
                    {
                        // Round 0 has no earlier matches, so its cells get id 0 and become leaves.
                        if (roundIndex == 0)
                        {
                            return 0;
                        }
                        // Finds the earlier-round match whose winner moves into the given seat of
                        // the current match; e.g. for matchId 10 and seat 2, the earlier match
                        // with ParentMatchId 10 and ParentMatchUserIndex 2 becomes cell2's link.
                        Match parentMatch = matches[roundIndex - 1].FirstOrDefault(m => m.ParentMatchId == matchId && m.ParentMatchUserIndex == parentMatchUserIndex);
                        // When no earlier match feeds that seat, 0 is returned and CreateCell
                        // leaves the cell unregistered.
                        return parentMatch?.MatchId ?? 0;
                    }
                }
            }
            
            return tournamentData;
        }

        /// <summary> いろいろ見てセルの状態を返す </summary>
        /// <param name="match">戦績</param>
        /// <param name="viewerId">viewerId</param>
        /// <param name="isForceLose">強制負け状態になってるかどうか</param>
        /// <returns></returns>
        private TournamentCellData.CellState GetCellState(Match match, int viewerId, bool isForceLose)
        {
            // 棄権  
            if (isForceLose)
            {
                // A forced loss is checked before status, so it overrides a finished result: an
                // empty seat shows Blank and an occupied one LoseByDefault.
                return viewerId == 0 ? TournamentCellData.CellState.Blank : TournamentCellData.CellState.LoseByDefault;
            }
            
            // 終了
            if (match.Status == 5)
            {
                // 空き枠は不戦敗扱い
                if (viewerId == 0)
                {
                    // With status 5 an empty seat counts as a default loss, whereas the same empty
                    // seat in a match without status 5 shows Blank below.
                    return TournamentCellData.CellState.LoseByDefault;
                }

                // Anyone but the recorded winner shows Lose; the champion cell passes the winner's
                // own id, so it gets Win here.
                return match.WinnerViewerId != viewerId ? TournamentCellData.CellState.Lose : TournamentCellData.CellState.Win;
            }
            
            // 空き枠
            if (viewerId == 0)
            {
                // Occupied seats of matches without status 5 fall through to Match.IsActive,
                // giving Active while both seats are filled and no winner is set, and Unresolved
                // otherwise.
                return TournamentCellData.CellState.Blank;
            }

            // 進行中
            return match.IsActive ? TournamentCellData.CellState.Active : TournamentCellData.CellState.Unresolved;
        }
        
        /// <summary> トナメに表示するユーザー情報を収集 </summary>
        /// <param name="data">JSONData</param>
        /// <returns></returns>
        private Dictionary<int, (string name, long emblemId)> CollectUserInfo(JsonData data)
        {
            // The id 0 entry lets empty seats and undecided winners resolve to an empty name and
            // emblem 0 in CreateCell.
            Dictionary<int, (string name, long emblemId)> dict = new Dictionary<int, (string name, long emblemId)> { { 0, (string.Empty, 0) } };

            // Walks every side key, every round key and every match entry, not only keys "1" and
            // "2", so any side in the data contributes players.
            foreach (string roundKey in data.Keys)
            {
                JsonData roundData = data[roundKey]; // ウィナーズ・ルーザーズ単位で情報が取得できるようになる
                foreach (string matchKey in roundData.Keys)
                {
                    JsonData matchData = roundData[matchKey]; // 戦単位で情報が取得できるようになる
                    for (int i = 0; i < matchData.Count; i++)
                    {
                        JsonData matchJson = matchData[i]; // 戦績単位で情報が取得できる
                        // Both seats are read for each match; a null user entry is skipped by
                        // AddToInfoDict.
                        AddToInfoDict(matchJson["user1"], dict);
                        AddToInfoDict(matchJson["user2"], dict);
                    }
                }
            }
            return dict;
        }

        /// <summary> 戦績データ変換</summary>
        /// <param name="data">戦績つまってるデータ</param>
        /// <returns></returns>
        private Match[][] ConvertToMatch(JsonData data)
        {
            // Rounds are read by the keys "1" to "Count", so they must be numbered consecutively
            // from 1; e.g. a side with three entries is read from "1", "2" and "3".
            Match[][] result = new Match[data.Count][]; // 戦の数
            for (int i = 0; i < data.Count; i++)
            {
                JsonData arrData = data[(i + 1).ToString()]; // 戦
                Match[] arr = new Match[arrData.Count]; // 戦に紐づく戦績
                for (int j = 0; j < arrData.Count; j++)
                {
                    JsonData matchData = arrData[j]; // 戦績毎のデータ

                    bool isFinalMatchReset = false;
                    // is_show_one_more_win is optional; when it is absent the match keeps
                    // IsFinalMatchReset false.
                    if (matchData.TryGetValue("is_show_one_more_win", out JsonData isShowOneMoreWinData))
                    {
                        isFinalMatchReset = isShowOneMoreWinData.ToInt() == 1;
					}
					
					// 戦績データ作成
					Match match = new Match
					{
						MatchId = matchData["matching_id"].ToInt(),
						ParentMatchId = matchData["winner_parent_matching_id"].ToInt(),
						ParentMatchUserIndex = matchData["winner_parent_matching_viewer_id_suffix"].ToInt(),
						Status = matchData["status"].ToInt(),
						ViewerId1 = matchData["viewer_id1"].ToInt(),
						ViewerId2 = matchData["viewer_id2"].ToInt(),
						WinnerViewerId = matchData["winner_viewer_id"].ToInt(),
						RoomId = matchData["display_room_id"].ToInt(),
						IsForceLose1 = matchData["is_force_lose1"].ToInt() == 1,
						IsForceLose2 = matchData["is_force_lose2"].ToInt() == 1,
						IsExtra = matchData["side_type"].ToInt() == 3,
						IsFinalMatchReset = isFinalMatchReset
					};
					// 勝者棄権だったらtrue
                    match.IsForceLoseWinner = match.ViewerId1 == match.WinnerViewerId ? match.IsForceLose1 : match.IsForceLose2;
                    // IsForceLoseWinner has taken seat 1's flag when ViewerId1 equals the winner
                    // and seat 2's flag in every other case, including when no winner is set yet.
                    arr[j] = match;
                }

                result[i] = arr;
            }
            return result;
        }

        /// <summary> Cell作成 ついでに対応戦績Idをとっておく </summary>
        /// <param name="round">ラウンドデータ</param>
        /// <param name="viewerId">viewerId</param>
        /// <param name="matchId">戦績ID</param>
        /// <param name="state">セル状態</param>
        /// <param name="isChampion">優勝したかどうか</param>
        /// <param name="userInfo">ユーザー情報</param>
        /// <param name="cellMatchIdDict">CellMatchId Dict</param>
        /// <returns></returns>
        private static TournamentCellData CreateCell(TournamentRoundData round, int viewerId, int matchId, TournamentCellData.CellState state, bool isChampion, Dictionary<int, (string name, long emblemId)> userInfo, Dictionary<TournamentCellData, int> cellMatchIdDict)
        {
            // viewerId must be a key of userInfo (0 is seeded); the dictionary indexer throws for
            // an id that was not collected.
            TournamentCellData cell = new TournamentCellData();
            cell.State = state;
            (string name, long emblemId) = userInfo[viewerId];
            cell.Name = name;
            cell.EmblemId = emblemId;
            cell.ViewerId = viewerId;
            cell.IsChampion = isChampion;
            cell.Round = round;
            // Cells are appended in creation order, which is the order the next backwards pass
            // visits them as parents.
            round.Cells.Add(cell);
            if (matchId > 0)
            {
                cellMatchIdDict.Add(cell, matchId);
            }
            return cell;
        }
        
        /// <summary> 観戦データ作成 </summary>
        /// <param name="round">ラウンド</param>
        /// <param name="linkedMatch">戦績</param>
        private TournamentWatchData CreateWatch(TournamentRoundData round, Match linkedMatch)
        {
            // Watch slots are zero-based: ViewerId0 takes the match's ViewerId1, and ViewerId1
            // takes ViewerId2.
            TournamentWatchData watch = new TournamentWatchData
            {
                RoomId = linkedMatch.RoomId,
                ViewerId0 = linkedMatch.ViewerId1,
                ViewerId1 = linkedMatch.ViewerId2
            };
            round.Watchs.Add(watch);
            return watch;
        }

        /// <summary> 戦績データ格納クラス </summary>
        private class Match
        {
            public int MatchId;
            /// <summary>
            /// Id of the later-round match this match's winner feeds into; GetParentMatchId
            /// compares it against the current match id.
            /// </summary>
            public int ParentMatchId;
            /// <summary>
            /// Seat of that later match (1 or 2) that the winner fills.
            /// </summary>
            public int ParentMatchUserIndex;
            public int Status;
            public int ViewerId1;
            public int ViewerId2;
            public int WinnerViewerId;
            public int RoomId;
            public bool IsForceLose1;
            public bool IsForceLose2;
            /// <summary> 勝者が棄権しているか </summary>
            public bool IsForceLoseWinner;
            public bool IsExtra;
            public bool IsFinalMatchReset;
            /// <summary>
            /// True only while both seats hold a player and no winner is recorded.
            /// </summary>
            public bool IsActive => ViewerId1 > 0 && ViewerId2 > 0 && WinnerViewerId == 0;
        }
        
        /// <summary> ユーザー情報格納ヘルパー </summary>
        /// <param name="userData"></param>
        /// <param name="dict"></param>
        internal static void AddToInfoDict(JsonData userData, Dictionary<int, (string name, long emblemId)> dict)
        {
            // A null user entry adds nothing.
            if (userData == null)
            {
                return;
            }

            int viewerId = userData["viewer_id"].ToInt();
            // 元から持ってるやつ上書きしないように元の情報は更新しない
            if (dict.ContainsKey(viewerId))
            {
                // The first entry seen for a viewer id is kept, and later ones are ignored,
                // including the seeded id 0.
                return;
            }

            string name = userData["name"].ToString();
            long emblemId = userData["emblem_id"].ToLong();
            dict.Add(viewerId, (name, emblemId));
        }
    }
}
