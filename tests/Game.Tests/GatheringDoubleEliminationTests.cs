using System;
using System.Linq;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A double-elimination gathering tournament: its bracket as the server stand-in answers tournament_info and
    /// the program reads it (GatheringTournamentInfoTask: the winners' bracket, then the losers').
    /// </summary>
    public class GatheringDoubleEliminationTests
    {
        private readonly GameServer.Server _server = new GameServer.Server { Realtime = new GameServer.RealtimeServer() };

        private int SignUp()
        {
            return int.Parse(LitJson.JsonMapper.ToObject(_server.Handle("tool/signup", "{}", "u" + Guid.NewGuid(), "0"))["data_headers"]["viewer_id"].ToString());
        }

        private TournamentData[] Brackets(int viewerId)
        {
            GatheringTournamentInfoTask task = new GatheringTournamentInfoTask();
            Assert.Equal(1, task.SetResponse(_server.Handle("gathering/tournament_info", "{}", "", viewerId.ToString())));
            return task.TournamentDataList.ToArray();
        }

        [Fact]
        public void AFirstRoundLoser_PlaysOnInTheLosersBracket()
        {
            _server.Realtime.UseUsersOf(_server);
            int[] members = { SignUp(), SignUp(), SignUp(), SignUp() };
            long begin = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3;
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":2,\"tournament_format\":2,\"is_reset\":1,\"battle_type\":1,\"watch_type\":2,\"battle_begin_timestamp\":" + begin + "}", "", members[0].ToString());
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            foreach (int m in members.Skip(1))
            {
                _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "", m.ToString());
            }
            // All four join before the begin, as the bracket is drawn once from the members at the begin.
            while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() <= begin) System.Threading.Thread.Sleep(100);
            Assert.Equal(2, Brackets(members[0])[0].Rounds[0].Watchs.Count);

            // The first round's two losers (the third and fourth to join) meet in the losers' bracket's first round.
            _server.Handle("gathering_room_battle/finish", "{\"battle_result\":0,\"class_id\":1}", "", members[2].ToString());
            _server.Handle("gathering_room_battle/finish", "{\"battle_result\":0,\"class_id\":1}", "", members[3].ToString());
            TournamentData[] brackets = Brackets(members[0]);
            Assert.Equal(TournamentCellData.CellState.Lose, brackets[0].Rounds[0].Cells.Single(c => c.ViewerId == members[2]).State);
            Assert.Equal(TournamentCellData.CellState.Active, brackets[1].Rounds[0].Cells.Single(c => c.ViewerId == members[2]).State);
            Assert.Equal(TournamentCellData.CellState.Active, brackets[1].Rounds[0].Cells.Single(c => c.ViewerId == members[3]).State);
            Assert.Single(brackets[1].Rounds[0].Watchs);
        }
    }
}
