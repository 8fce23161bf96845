using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Online play against the server stand-in with two clients of the program in one process:
    /// each client is the program loaded in its own assembly load context, so each has its own
    /// engine, statics (Toolbox, GameMgr, the realtime agent, the battle) and player data. The
    /// test steps both player loops in turn.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class OnlineTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "online-tests-" + Guid.NewGuid().ToString("N"));

        public OnlineTests()
        {
            int port = GameServer.Server.FreePort();
            _server.Realtime = new GameServer.RealtimeServer();
            _server.Realtime.UseUsersOf(_server);
            _server.Realtime.Start(port + 1);
            _server.Start(port);
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
            _server.Realtime.Stop();
            try { Directory.Delete(_dataDir, true); } catch (IOException) { }
        }

        /// <summary>The program (Game, its stand-ins and this test assembly's client) loaded apart.</summary>
        private sealed class ClientContext : AssemblyLoadContext
        {
            private static readonly string[] Own = { "Game", "Stubs", "Game.Tests", "LitJson", "MessagePack" };

            public ClientContext(string name) : base(name) { }

            protected override Assembly Load(AssemblyName name)
            {
                return Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
            }
        }

        private dynamic NewClient(string name, bool atTitle = false)
        {
            var context = new ClientContext(name);
            var type = context.LoadFromAssemblyPath(typeof(OnlineClient).Assembly.Location).GetType(typeof(OnlineClient).FullName);
            dynamic client = Activator.CreateInstance(type, Path.Combine(_dataDir, name), SrcResources(), atTitle);
            _clients.Add(client);
            return client;
        }

        private static string SrcResources()
        {
            var dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            Assert.NotNull(dir);
            return Path.Combine(dir, "src", "Resources");
        }

        private readonly List<dynamic> _clients = new List<dynamic>();

        // A seat picks the forest starter deck on the room screen.
        /// <summary>The owner makes a room and the guest enters it by its id.</summary>
        private void SeatGuest(dynamic owner, dynamic guest)
        {
            owner.JoinRoom(null);
            StepUntil(() => owner.IsInRoom);
            guest.JoinRoom((string)owner.RoomId);
            StepUntil(() => guest.IsInRoom && owner.OpponentViewerId == guest.ViewerId);
        }

        private void PickStarterDeck(dynamic seat, string deck = "starter_forest", int listed = 3)
        {
            seat.Click("_deckSelectButton");
            StepUntil(() => seat.Has("_deckTableGrids1/_deckFrameOriginal", listed));
            seat.ClickDeck(deck);
            StepUntil(() => seat.Has("DeckDecision(Clone)"));
            seat.Click("DialogPrefab(Clone)/button1");
            StepUntil(() => seat.Has("_deckUIRoot/_prefabDeckUI"));
        }

        private void StepUntil(Func<bool> done)
        {
            for (int step = 0; !done() && step < 20000; step++)
            {
                foreach (var c in _clients)
                    c.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out: " + string.Join(" | ", _clients.Select(c => (string)c.State)));
        }

        [Fact]
        public void TwoClientsPlayANetworkBattleUntilALeaderFallsAndTheLoserReportsTheLoss()
        {
            dynamic a = NewClient("a"), b = NewClient("b");
            a.Login();
            b.Login();
            StepUntil(() => a.IsLoggedIn && b.IsLoggedIn);

            // A matcher that cancels (Matching.QuitMatching) stops asking and goes back to the deck selection,
            // which asks for the decks: it is paired with no one after. Both then ask to match with a shipped
            // deck; the second is paired with the first.
            b.StartMatching(1101, 2);
            StepUntil(() => b.MatchingState == 3003);
            b.CancelMatching();
            StepUntil(() => b.IsMatchingCancelled);
            a.StartMatching(1100, 1);
            StepUntil(() => a.MatchingState == 3003);
            b.StartMatching(1101, 2);
            StepUntil(() => a.IsBattleStarted && b.IsBattleStarted);
            Assert.Equal(a.BattleId, b.BattleId);
            Assert.Equal(b.ViewerId, a.OpponentViewerId);
            Assert.Equal(a.ViewerId, b.OpponentViewerId);
            Assert.Equal(1, a.PlayerClan);
            Assert.Equal(2, a.EnemyClan);

            // The battle screen's mulligan decide on both; each side's submit reaches the other and
            // the server's first player (the first on the node) starts.
            StepUntil(() => a.IsInMulligan && b.IsInMulligan);
            // Each shows its own first hand's names and none of the opponent's.
            foreach (var c in new[] { a, b })
            {
                Assert.Equal("", (string)c.HandNames(false));
                Assert.Equal(((string)c.Hand(true)).Split(',').Length, ((string)c.HandNames(true)).Split(',').Length);
            }
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            Assert.NotEqual((bool)a.IsPlayerTurn, (bool)b.IsPlayerTurn);
            Assert.Equal((bool)a.IsFirst, (bool)a.IsPlayerTurn);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;

            // Turn after turn the active player plays a follower when its play points allow (it
            // reaches the other's board as the enemy's) and attacks with what can (the other's
            // leader or followers take the damage). Until both have played and an attack has landed.
            var plays = new Dictionary<object, int> { { first, 0 }, { second, 0 } };
            int turn = 0, attacks = 0;
            while (turn < 4 || plays[first] == 0 || plays[second] == 0 || attacks == 0)
            {
                turn++;
                Assert.True(turn <= 20);
                dynamic active = turn % 2 == 1 ? first : second, other = turn % 2 == 1 ? second : first;
                // Each side's board, as its fanfares and attacks left it, is the board the other sees.
                Func<bool> same = () => other.PlayerBoard == active.EnemyBoard && other.EnemyBoard == active.PlayerBoard;
                if (active.PlayFirstPlayableCard() != 0)
                {
                    StepUntil(same);
                    plays[active]++;
                }
                string before = active.EnemyBoard;
                if (active.Attack() > 0)
                {
                    Assert.NotEqual(before, (string)active.EnemyBoard);
                    StepUntil(same);
                    attacks++;
                }
                active.EndTurn();
                StepUntil(() => other.IsPlayerTurn && !active.IsPlayerTurn);
            }

            // The side's recovery file holds each of its own moves once: a turn end for each of its turns.
            var ops = LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(_dataDir, "a", "persistent", "recovery", "recovery_network.json")))["operations"];
            Assert.Equal(a.IsFirst ? (turn + 1) / 2 : turn / 2, Enumerable.Range(0, ops.Count).Count(i => ops[i]["operation"].ToString() == "turn_end"));

            // The node kept what it relayed, in order, for watching and replays.
            var relayed = _server.Realtime.Relayed((string)a.BattleId).Select(m => LitJson.JsonMapper.ToObject(m)["uri"].ToString()).ToList();
            Assert.Equal(turn, relayed.Count(u => u == "TurnEnd"));
            Assert.True(relayed.Count(u => u == "PlayActions") >= plays[first] + plays[second] + attacks);

            // Then each attacks the other's leader too until one falls: the battle ends for both, each is
            // judged by the node and reports the finish (the loser a loss), and the server records the battle;
            // the winner's screen shows the fallen leader's life after the last hit.
            dynamic winner = null, loser = null;
            while (winner == null)
            {
                turn++;
                Assert.True(turn <= 40);
                dynamic active = turn % 2 == 1 ? first : second, other = turn % 2 == 1 ? second : first;
                active.PlayFirstPlayableCard();
                active.Attack(false, true);
                StepUntil(() => other.PlayerBoard == active.EnemyBoard && other.EnemyBoard == active.PlayerBoard);
                if (active.EnemyLife <= 0 || active.PlayerLife <= 0)
                    (winner, loser) = active.EnemyLife <= 0 ? (active, other) : (other, active);
                else
                {
                    active.EndTurn();
                    StepUntil(() => other.IsPlayerTurn && !active.IsPlayerTurn);
                }
            }
            StepUntil(() => loser.IsFinishReported && winner.IsFinishReported);
            Assert.Equal("LOSE", (string)loser.BattleResult);
            Assert.Equal("WIN", (string)winner.BattleResult);
            foreach (var c in new[] { a, b })
                Assert.Contains(_server.GetUser((int)c.ViewerId).Battles, battle => battle["battle_id"].ToString() == (string)a.BattleId && battle["is_win"].ToString() == (ReferenceEquals(c, winner) ? "1" : "0"));
            Assert.Equal(((int)winner.EnemyLife).ToString(), (string)winner.EnemyLifeLabel);

            // Its replay detail gives the battle back: the sides, who went first, the decks and what was relayed.
            a.AskReplay();
            StepUntil(() => a.ReplayOpponentViewerId != 0);
            Assert.Equal(b.ViewerId, a.ReplayOpponentViewerId);
            Assert.Equal(first.ViewerId, a.ReplayFirstTurn);
            Assert.Equal(a.DeckCount, a.ReplayDeckCount);
            Assert.Equal(_server.Realtime.Relayed((string)a.BattleId).Count(), a.ReplayPlayCount);
        }

        [Fact]
        public void AFinishedBattleOpensFromTheReplayListAsTheDevicesRecordAndPlaysItsRecordedTurnToItsRecordedRetire()
        {
            // Both play a deck of Weakening Spies (a fanfare giving an enemy follower -1/-1: it kills a spy),
            // keep their hands (see README for the opponent's swapped cards); the first plays a follower
            // in the first of its turns its play points allow one (both end their turns till then), then retires.
            var (a, b) = TwoPlayersInABattleOfDecksOf(100211030);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            int clan = first.PlayerClan, played;
            while ((played = first.PlayFirstPlayableCard()) == 0)
            {
                first.EndTurn();
                StepUntil(() => second.IsPlayerTurn);
                second.EndTurn();
                StepUntil(() => first.IsPlayerTurn);
            }
            StepUntil(() => ((List<int>)first.PlayerInPlayIds).Contains(played));
            // The second answers with a spy, whose fanfare kills the first's; the first's next spy picks the
            // second's as its fanfare's target (the pick told to the node as the touch tells it) and kills it,
            // then the first retires.
            first.EndTurn();
            StepUntil(() => second.IsPlayerTurn);
            second.PlayFirstPlayableCard();
            second.EndTurn();
            StepUntil(() => first.IsPlayerTurn);
            Assert.True(first.PlayWithTarget());
            first.Attack(true);
            StepUntil(() => first.PlayerBoard == second.EnemyBoard && first.EnemyBoard == second.PlayerBoard);
            int turns = first.PlayerTurnCount, pp = first.PlayerPp;
            Func<List<int>, string, string> names = (ids, side) => string.Join(" ", ids.Select(id => side + id).OrderBy(n => n));
            string boards = names(first.PlayerInPlayIds, "Card_P_") + " | " + names(first.EnemyInPlayIds, "Card_E_");
            first.RetireFromMenu();
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);

            // Its home screen's replay button lists the battle; the row's replay button opens the battle
            // recorded on the device as a replay (both sides from the record, the replay's own sides), the
            // battle scene starts it, and the record's first step, the deal, puts the recorded first hand in
            // the replay's mulligan. The replay plays the recorded turn start (the replay's battle starts
            // none of its own, its status panel showing the PP and deck) and ends by the recorded retire, then leaves for where the program goes after a replay.
            first.OpenReplayList();
            StepUntil(() => first.ReplayRowCount == 1);
            first.PressReplay();
            StepUntil(() => first.ReplayDealt);
            Assert.Equal("NewReplayBattleMgr ReplayBattlePlayer ReplayBattleEnemy", (string)first.ReplaySides);
            Assert.Equal(clan, first.ReplayPlayerClan);
            StepUntil(() => first.ReplayLeft);
            Assert.Equal(2 * turns - 1, first.ReplayTurns);
            // Its status panel follows the recorded turn starts, draws (the deck's count) and play (the PP it
            // cost); the played followers have gone from the hands to the boards and the ones the attack killed
            // from the boards, as in the battle.
            Assert.Matches(@"^DeckLabel (\d+) PPLabel " + pp + " PPMaxLabel " + turns + @" of \1$", (string)first.ReplayPanel);
            Assert.Equal(boards, (string)first.ReplayBoard);
            Assert.Equal("LOSE", (string)first.ReplayResult);
            Assert.Empty(first.Exceptions);

            // With the device's records gone (as an account takeover deletes them), the row plays the server's
            // record (replay/detail) to the same boards and end.
            first.ForgetDeviceReplays();
            StepUntil(() => first.ReplayRowCount >= 1);
            first.PressReplay();
            StepUntil(() => first.ReplayLeft);
            Assert.Equal(boards, (string)first.ReplayBoard);
            Assert.Equal("LOSE", (string)first.ReplayResult);
            Assert.Empty(first.Exceptions);
        }

        /// <summary>Two users with the tutorial behind them (their home offers the replay list), each with a deck of 40 copies
        /// of the card, matched into a free battle; both keep their hands; the first turn has begun.</summary>
        private (dynamic, dynamic) TwoPlayersInABattleOfDecksOf(int cardId)
        {
            _server.NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP;
            dynamic a = NewClient("a"), b = NewClient("b");
            a.Login();
            b.Login();
            StepUntil(() => a.IsLoggedIn && b.IsLoggedIn);
            foreach (var c in new[] { a, b })
                _server.GetUser((int)c.ViewerId).Decks[1] = new System.Text.Json.Nodes.JsonObject { ["deck_no"] = 1, ["class_id"] = 2, ["sleeve_id"] = 0,
                    ["card_id_array"] = new System.Text.Json.Nodes.JsonArray(Enumerable.Repeat(cardId, 40).Select(id => (System.Text.Json.Nodes.JsonNode)id).ToArray()) };
            a.StartMatching(1, 2);
            StepUntil(() => a.MatchingState == 3003);
            b.StartMatching(1, 2);
            StepUntil(() => a.IsBattleStarted && b.IsBattleStarted);
            StepUntil(() => a.IsInMulligan && b.IsInMulligan);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            return (a, b);
        }

        /// <summary>
        /// Both play Call to Arms (two Soldier tokens); the first's tokens attack the second's (each pair dies), the first
        /// summons two more, then retires: the token summons and the double deaths replay from the device's record and from
        /// the server's to the battle's boards.
        /// </summary>
        [Fact]
        public void TokensSummonedAndADoubleDeathReplayFromTheDeviceAndTheServer()
        {
            var (a, b) = TwoPlayersInABattleOfDecksOf(100211080);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            foreach (var side in new[] { first, second, first, second })
            {
                StepUntil(() => side.IsPlayerTurn);
                side.PlayFirstPlayableCard(true);
                side.EndTurn();
            }
            StepUntil(() => first.IsPlayerTurn && ((List<int>)first.EnemyInPlayIds).Count == 2);
            Assert.Equal(2, (int)first.Attack(true));
            StepUntil(() => ((List<int>)first.PlayerInPlayIds).Count == 0 && ((List<int>)second.PlayerInPlayIds).Count == 0);
            first.PlayFirstPlayableCard(true);
            StepUntil(() => ((List<int>)second.EnemyInPlayIds).Count == 2 && first.PlayerBoard == second.EnemyBoard && first.EnemyBoard == second.PlayerBoard);
            first.RetireFromMenu();
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);

            foreach (var fromServer in new[] { false, true })
            {
                if (fromServer)
                    first.ForgetDeviceReplays();
                else
                    first.OpenReplayList();
                StepUntil(() => first.ReplayRowCount >= 1);
                first.PressReplay();
                StepUntil(() => first.ReplayLeft);
                Assert.Equal("Card_P_900011010 Card_P_900011010 | ", (string)first.ReplayBoard);
                Assert.Equal("LOSE", (string)first.ReplayResult);
                Assert.Empty(first.Exceptions);
            }
        }

        /// <summary>
        /// A player who quits an online battle mid-battle (the other plays on meanwhile) and starts again with the same data is
        /// offered the battle at the title (Title_0020). Taken (button1), its screen shows the battle as the other has it (its menu each leader's class) and a
        /// play and an attack reach the other; its retire ends it for both. Given up (button2), the other wins by a retire.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnOnlineBattleQuitMidBattleIsOfferedAtTheNextStartsTitle_ResumedOrGivenUp(bool resume)
        {
            var (a, b) = TwoPlayersInABattleOfDecksOf(100011010);
            for (int turn = 1; turn <= 2 || !b.IsPlayerTurn; turn++)
            {
                dynamic active = a.IsPlayerTurn ? a : b, other = a.IsPlayerTurn ? b : a;
                active.PlayFirstPlayableCard();
                active.Click("_turnEndButton");
                StepUntil(() => other.IsPlayerTurn);
            }
            _server.GetUser((int)a.ViewerId).Name = "A";
            a.Quit();
            _clients.Remove(a);
            b.PlayFirstPlayableCard();
            Assert.Equal(1, (int)b.Attack());
            b.EndTurn();
            b.Load();
            StepUntil(() => !b.IsPlayerTurn && b.IsLoaded);

            a = NewClient("a", true);
            // The title's start, its dialogs answered as a user does (the language kept, the account link skipped) up to the recovery's.
            StepUntil(() => a.Dialog != null || a.Has("BtnTouchStart") && a.Click("BtnTouchStart") && false);
            var dialogs = new List<string>();
            while (!((string)a.Dialog).EndsWith(" Title_0020"))
            {
                dialogs.Add(a.Dialog);
                Assert.True(dialogs.Count < 5, string.Join(", ", dialogs));
                a.Answer(((string)a.Dialog).StartsWith("Account_0082 ") ? "button2" : "button1");
                StepUntil(() => a.Dialog != null);
            }
            a.Answer(resume ? "button1" : "button2");
            if (!resume)
            {
                StepUntil(() => b.IsResultHomeShown && a.Has("BtnTouchStart") && a.Dialog == null);
                Assert.True(b.Has("TitleWin") && !b.Has("TitleLose"));
                return;
            }
            StepUntil(() => a.IsBattleStarted && a.IsPlayerTurn && a.IsTurnEndEnabled && a.PlayerBoard == b.EnemyBoard && a.EnemyBoard == b.PlayerBoard && a.Screen(false) == b.Screen(true));
            Assert.Equal((string)b.Hand(false), (string)a.Hand(true));
            Assert.Equal(2, ((List<int>)a.EnemyInPlayIds).Count);
            int shown = ((List<int>)b.EnemyInPlayIds).Count;
            string hit = b.PlayerBoard, record = Path.Combine(_dataDir, "a", "persistent", "recovery", "recovery_network.json");
            int recorded = Regex.Matches(File.ReadAllText(record), "\"seq\"").Count, attacks;
            StepUntil(() => a.RecoveryRecorder == "NetworkBattleRecoveryRecordManager");
            Assert.NotEqual(0, (int)a.PlayFirstPlayableCard());
            Assert.True((attacks = a.Attack(true)) > 0);
            StepUntil(() => a.PlayerBoard == b.EnemyBoard && a.EnemyBoard == b.PlayerBoard && b.PlayerBoard != hit && ((List<int>)b.EnemyInPlayIds).Count == shown + 1);
            // The player's moves after the resume are recorded for a next one, each under the number of its message.
            var seqs = Regex.Matches(File.ReadAllText(record), "\"seq\":(\\d+)").Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(recorded + 1 + attacks, seqs.Count);
            Assert.Equal(seqs.Count, seqs.Distinct().Count());
            a.Click("_turnEndButton");
            StepUntil(() => b.IsPlayerTurn);
            // Its menu names each leader's class (both Royal), as the battle's start did.
            a.Click("m_MenuButtonObject");
            StepUntil(() => a.Has("_classInfoE/ClassNameLabel"));
            Assert.Equal("Royal Royal", a.Label("_classInfoP/ClassNameLabel") + " " + a.Label("_classInfoE/ClassNameLabel"));
            string replay = Path.Combine(_dataDir, "a", "persistent", "NewReplay", (string)b.BattleId, "replay_network.json");
            string keptBefore = File.Exists(replay) ? File.ReadAllText(replay) : null;
            a.RetireFromMenu();
            StepUntil(() => a.IsResultHomeShown && b.IsResultHomeShown);
            Assert.True(b.Has("TitleWin") && !b.Has("TitleLose") && a.Has("TitleLose") && !a.Has("TitleWin"));
            // The replay is kept at the battle's end, not at the judge the recovery asked for.
            Assert.NotEqual(keptBefore, File.ReadAllText(replay));
        }


        /// <summary>
        /// A targeted play the node never got (the connection lost) is in the device's record only: the resume in the
        /// player's turn makes it again from the record on its target (Weakening Spy's -1/-1 kills the enemy's), and it
        /// reaches the other.
        /// </summary>
        [Fact]
        public void ATargetedPlayTheNodeMissedIsMadeAgainFromTheRecordAtTheResume()
        {
            var (a, b) = TwoPlayersInABattleOfDecksOf(100211030);
            while (!(a.IsPlayerTurn && ((List<int>)a.EnemyInPlayIds).Count > 0))
            {
                dynamic active = a.IsPlayerTurn ? a : b, other = a.IsPlayerTurn ? b : a;
                active.PlayFirstPlayableCard();
                active.EndTurn();
                StepUntil(() => other.IsPlayerTurn && other.PlayerBoard == active.EnemyBoard);
            }
            var socket = a.CutSending();
            Assert.True(a.PlayWithTarget());
            StepUntil(() => File.ReadAllText(Path.Combine(_dataDir, "a", "persistent", "recovery", "recovery_network.json")).Contains("\"skill_target\":[\"e"));
            string boards = a.PlayerBoard + " / " + a.EnemyBoard, before = b.PlayerBoard;
            _server.GetUser((int)a.ViewerId).Name = "A";
            a.Quit();
            socket.Abort();
            _clients.Remove(a);
            a = NewClient("a", true);
            StepUntil(() => a.Dialog != null || a.Has("BtnTouchStart") && a.Click("BtnTouchStart") && false);
            for (int i = 0; i < 5 && !((string)a.Dialog).EndsWith(" Title_0020"); i++)
            {
                a.Answer(((string)a.Dialog).StartsWith("Account_0082 ") ? "button2" : "button1");
                StepUntil(() => a.Dialog != null);
            }
            Assert.Equal(before, (string)b.PlayerBoard);
            a.Answer("button1");
            StepUntil(() => a.IsBattleStarted && a.IsTurnEndEnabled && a.PlayerBoard + " / " + a.EnemyBoard == boards && b.EnemyBoard + " / " + b.PlayerBoard == boards);
        }

        /// <summary>The two-pick drafts (or the sealed runs' decks) match into a battle with them.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TwoPickDraftsMatchIntoABattleWithTheDraftedDecks(bool sealedRun)
        {
            dynamic a = NewClient("a"), b = NewClient("b");
            a.Login();
            b.Login();
            StepUntil(() => a.IsLoggedIn && b.IsLoggedIn);
            // Each drafts in the arena (the draft's own screens are tested in ArenaTests), then asks to match with it.
            var drafts = new Dictionary<int, (int Class, int Entry, List<int> Cards)>();
            foreach (int viewerId in new[] { (int)a.ViewerId, (int)b.ViewerId })
            {
                var user = _server.GetUser(viewerId);
                Func<string, string, LitJson.JsonData> call = (path, body) => LitJson.JsonMapper.ToObject(_server.Handle(path, body, user.Udid, viewerId.ToString()))["data"];
                if (sealedRun)
                {
                    // The sealed run: a class drawn for, 40 of its drawn cards kept as the run's deck.
                    call("arena_sealed/entry", "{\"consume_item_type\":2}");
                    var run = call("arena_sealed/select_class", "{\"class_id\":" + (drafts.Count + 1) + "}");
                    var deck = Enumerable.Range(0, 40).Select(i => run["gacha_card_list"][i]["card_id"].ToInt()).ToList();
                    call("arena_sealed/update_deck", "{\"card_id_array\":[" + string.Join(",", deck) + "]}");
                    drafts[viewerId] = (drafts.Count + 1, run["deck_no"].ToInt(), deck);
                    continue;
                }
                int classId = call("arena_two_pick/entry", "{\"consume_item_type\":2}")["candidate_class_ids"][0].ToInt();
                var picks = call("arena_two_pick/class_choose", "{\"class_id\":" + classId + "}");
                while (!picks["deck_info"]["is_select_completed"].ToBoolean())
                    picks = call("arena_two_pick/card_choose", "{\"selected_id\":" + picks["candidate_card_list"][0]["id"] + "}");
                var ids = picks["deck_info"]["card_ids"];
                drafts[viewerId] = (classId, picks["deck_info"]["entry_id"].ToInt(), Enumerable.Range(0, ids.Count).Select(i => ids[i].ToInt()).ToList());
            }
            // The two-pick screen shows the draft (its footer marks the arena's tab), as the arena page opens it.
            if (!sealedRun)
            {
                a.OpenTwoPick();
                b.OpenTwoPick();
                StepUntil(() => a.Has("_Footer/_currentMarks3") && b.Has("_Footer/_currentMarks3"));
            }
            a.StartMatching(drafts[(int)a.ViewerId].Entry, drafts[(int)a.ViewerId].Class, !sealedRun, sealedRun);
            StepUntil(() => a.MatchingState == 3003);
            b.StartMatching(drafts[(int)b.ViewerId].Entry, drafts[(int)b.ViewerId].Class, !sealedRun, sealedRun);
            StepUntil(() => a.IsBattleStarted && b.IsBattleStarted);

            // The node hands each battle the two drafts: both classes and the 30 drafted cards on each side.
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                Assert.Equal(drafts[(int)self.ViewerId].Class, (int)self.PlayerClan);
                Assert.Equal(drafts[(int)other.ViewerId].Class, (int)self.EnemyClan);
                Assert.Equal(drafts[(int)self.ViewerId].Cards.OrderBy(id => id), ((List<int>)self.PlayerCardIds).OrderBy(id => id));
            }

            // One retires: both battles end in the result (the two-pick's with its home button: the arena's finish is
            // answered first), and each run keeps its battle, the retire a loss.
            StepUntil(() => a.IsInMulligan && b.IsInMulligan);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            a.RetireFromMenu();
            StepUntil(() => sealedRun ? a.IsArenaFinishReported && b.IsArenaFinishReported : a.Has("HomeBtnObj") && b.Has("HomeBtnObj"));
            Assert.Equal("LOSE", (string)a.BattleResult);
            Assert.Equal("WIN", (string)b.BattleResult);
            Assert.False(a.ResultBeforeArenaFinish || b.ResultBeforeArenaFinish);
            Func<dynamic, string> results = c => sealedRun ? string.Join(",", _server.GetUser((int)c.ViewerId).Sealed.Results)
                : LitJson.JsonMapper.ToObject(_server.Handle("arena_two_pick/top", "{}", _server.GetUser((int)c.ViewerId).Udid, c.ViewerId.ToString()))["data"]["battle_result"]["result_list"].ToJson();
            Assert.Equal(sealedRun ? "False" : "[0]", results(a));
            Assert.Equal(sealedRun ? "True" : "[1]", results(b));
            if (!sealedRun)
            {
                // The home button goes back to the two-pick screen, its footer marking the arena's tab alone.
                StepUntil(() => a.IsResultHomeShown);
                a.Click("HomeBtnObj");
                StepUntil(() => a.IsTwoPickShown);
                Assert.Equal("_currentMarks3", string.Join(" ", Enumerable.Range(0, 7).Select(i => "_currentMarks" + i).Where(m => a.Has("_Footer/" + m))));
            }
        }

        [Fact]
        public void AGuestEntersARoomByTheIdTypedOnTheKeypad_AWrongIdIsRefused_AChatStampReachesTheOther_AndBothReadyStartTheRoomBattle()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest");
            owner.Login();
            guest.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn);
            // The two are friends (the owner's request accepted, straight to the server).
            _server.Handle("friend/send_apply", "{\"friend_id\":" + guest.ViewerId + "}", "", owner.ViewerId.ToString());
            _server.Handle("friend/approve_apply", "{\"apply_id\":" + owner.ViewerId + "}", "", guest.ViewerId.ToString());
            owner.JoinRoom(null);
            StepUntil(() => owner.RoomResult != "IDLE" && owner.IsRoomConnected);
            // The empty seat offers its invitations (a friend, the invitation text copied); the owner's own seat, taken, offers none.
            StepUntil(() => owner.Has("_enemyDisplayPrefab/_emptyRoot/_friendInviteButton"));
            Assert.True(owner.Has("_enemyDisplayPrefab/_emptyRoot/_inviteTextCopyButton"));
            Assert.False(owner.Has("_playerDisplayPrefab/_friendInviteButton") || owner.Has("_playerDisplayPrefab/_inviteTextCopyButton"));

            // No such room: the server refuses it with its room-not-found result code, so the entry ends in error.
            guest.EnterRoomByKeypad("99999");
            StepUntil(() => guest.RoomResult != "IDLE");
            Assert.Equal("ERROR", (string)guest.RoomResult);
            // Its error dialog's button goes back home.
            StepUntil(() => guest.Has("DialogPrefab(Clone)/button1"));
            guest.Click("DialogPrefab(Clone)/button1");

            // The owner's room id typed digit by digit on the keypad's keys enters it.
            guest.EnterRoomByKeypad((string)owner.RoomId);
            StepUntil(() => guest.RoomResult == "SUCCESS" && guest.IsRoomConnected);
            StepUntil(() => owner.OpponentViewerId == guest.ViewerId && guest.OpponentViewerId == owner.ViewerId);
            // Each seat shows its own role (the owner's "RoomBattle_0031", the guest's "RoomBattle_0032") on both screens.
            StepUntil(() => owner.SeatRoles == "RoomBattle_0031 RoomBattle_0032" && guest.SeatRoles == "RoomBattle_0032 RoomBattle_0031");
            // Each seat marks the other as a friend, and offers no friend request.
            StepUntil(() => owner.Has("_enemyDisplayPrefab/_activeRoot/_friendMark") && guest.Has("_enemyDisplayPrefab/_activeRoot/_friendMark")
                && !owner.Has("_enemyDisplayPrefab/_friendAddButton") && !guest.Has("_enemyDisplayPrefab/_friendAddButton"));
            // Each one's own seat shows none of the other seat's parts (its friend mark, friend request, guild invite, kick); the owner's kick is on the guest's seat alone.
            foreach (var seat in new[] { owner, guest })
                foreach (var part in new[] { "_friendMark", "_sameGuildIcon", "_friendAddButton", "_inviteGuildAndFriendButton", "_enemyKickButton" })
                    Assert.False((bool)seat.Has("_playerDisplayPrefab/" + part) || (bool)seat.Has("_playerDisplayPrefab/_activeRoot/" + part), part);
            Assert.True(owner.Has("_enemyDisplayPrefab/_enemyKickButton") && !guest.Has("_enemyDisplayPrefab/_enemyKickButton"));
            // Both seats taken, neither offers an invitation on either screen.
            foreach (var seat in new[] { owner, guest })
                foreach (var part in new[] { "_friendInviteButton", "_inviteTextCopyButton" })
                    Assert.False((bool)seat.Has(part), part);

            // A chat stamp of one reaches the other as the opponent's.
            guest.SendStamp(3);
            StepUntil(() => owner.OpponentStamp == 3);
            owner.SendStamp(5);
            StepUntil(() => guest.OpponentStamp == 5);

            // Each picks a deck on the room screen and readies: once both seats are ready the room battle starts for both.
            foreach (var seat in new[] { owner, guest })
            {
                PickStarterDeck(seat);
                seat.Click("m_btnReady");
            }
            StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted);
            Assert.Equal((int)guest.ViewerId, (int)owner.OpponentViewerId);

            // A third player watches the room by its id (the owner shown as the player): the followers each
            // player plays show on that player's side of the watcher's battle, with the same leaders and decks.
            dynamic watcher = NewClient("watcher");
            watcher.Login();
            StepUntil(() => watcher.IsLoggedIn && owner.IsInMulligan && guest.IsInMulligan);
            watcher.JoinRoom((string)owner.RoomId, true);
            owner.SubmitMulligan(2);
            guest.SubmitMulligan(1);
            StepUntil(() => watcher.IsBattleStarted && owner.CurrentTurn == 1 && guest.CurrentTurn == 1);
            // Each side's hand after its mulligan, the cards it swapped in among it, shows in the watcher's battle.
            StepUntil(() => watcher.MulliganHand(true) == owner.MulliganHand(true) && watcher.MulliganHand(false) == guest.MulliganHand(true));
            Assert.DoesNotContain("False", (string)watcher.MulliganHand(true) + watcher.MulliganHand(false));
            // Each side's hand too, card by card, with the cards drawn turn after turn (each battle deals a side's deck alike from the shared seed).
            Func<bool> same = () => watcher.PlayerBoard == owner.PlayerBoard && watcher.EnemyBoard == guest.PlayerBoard
                && watcher.DeckCounts == owner.DeckCounts && watcher.CurrentTurn == owner.CurrentTurn
                && watcher.Hand(true) == owner.Hand(true) && watcher.Hand(false) == guest.Hand(true);
            int played = 0;
            for (int turn = 1; played < 2 || turn <= 4; turn++)
            {
                Assert.True(turn <= 8);
                dynamic active = owner.IsPlayerTurn ? owner : guest, other = owner.IsPlayerTurn ? guest : owner;
                if (active.PlayFirstPlayableCard() != 0)
                    played++;
                active.EndTurn();
                StepUntil(() => other.IsPlayerTurn && same());
            }

            // The guest retires: the server answers each finish with its result, so each result shows its one title, then goes back to the room.
            guest.RetireFromMenu();
            StepUntil(() => owner.IsFinishReported && guest.IsFinishReported);
            StepUntil(() => owner.Has("TitleWin") && !owner.Has("TitleLose") && guest.Has("TitleLose") && !guest.Has("TitleWin") && !guest.Has("TitleDraw"));
            StepUntil(() => owner.IsInRoom && guest.IsInRoom);

            // Back in the room both ready again with the decks they kept: a second battle starts.
            owner.Click("m_btnReady");
            guest.Click("m_btnReady");
            StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted);
        }

        /// <summary>
        /// A free-battle gathering made without entry decks: its members' room decks are their own. The gathering page's match button
        /// seats both in one room, each plays its own deck; the battle is in both replay lists, the retire's winner's win in the gathering's ranking.
        /// </summary>
        [Fact]
        public void AGatheringWithoutEntryDecks_ItsMembersMatchedIntoARoomPlayTheirOwnDecks()
        {
            _server.NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP;
            dynamic master = NewClient("master"), member = NewClient("member");
            master.Login();
            member.Login();
            StepUntil(() => master.IsLoggedIn && member.IsLoggedIn);
            // Each has a deck of its own (a shipped deck's cards, held from the tutorial, saved as its deck "Mine"), and the battles have begun.
            string vid = master.ViewerId.ToString(), other = member.ViewerId.ToString();
            var deck = System.Text.Json.Nodes.JsonNode.Parse(_server.Handle("deck/info", "{}", "", vid))["data"]["default_deck_list"].AsArray().First(d => (string)d["deck_name"] == "starter_forest");
            deck["deck_no"] = 1;
            deck["deck_name"] = "Mine";
            foreach (string id in new[] { vid, other }) _server.Handle("deck/update", deck.ToJsonString(), "", id);
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":2,\"is_master_joined\":1,\"gathering_type\":1,\"battle_type\":1,\"deck_format\":1,\"watch_type\":1,\"battle_hours\":1,\"is_deck_entry\":0,\"battle_begin_timestamp\":"
                + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60) + "}", "", vid);
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"] + "\"}", "", other);

            foreach (var seat in new[] { master, member }) seat.OpenGathering();
            StepUntil(() => master.Has("_buttonAutoJoinRoomMatch") && member.Has("_buttonAutoJoinRoomMatch"));
            master.Click("_buttonAutoJoinRoomMatch");
            member.Click("_buttonAutoJoinRoomMatch");
            StepUntil(() => master.IsInRoom && member.IsInRoom && master.Label("m_labelRoomID") == member.Label("m_labelRoomID"));
            foreach (var seat in new[] { master, member })
            {
                PickStarterDeck(seat, "Mine", 1);
                seat.Click("m_btnReady");
            }
            // The versus screen offers no mulligan decide button (a click there would be lost); the mulligan brings it, and it decides.
            foreach (var seat in new[] { master, member })
            {
                StepUntil(() => seat.Has("BattleSubUI") && seat.Has("m_BattleStartControl"));
                Assert.False(seat.Has("MulliganDecideButton"));
            }
            StepUntil(() => master.IsBattleStarted && member.IsBattleStarted && master.IsInMulligan && member.IsInMulligan);
            master.Click("MulliganDecideButton");
            member.Click("MulliganDecideButton");
            StepUntil(() => master.CurrentTurn == 1 && member.CurrentTurn == 1);
            member.RetireFromMenu();
            StepUntil(() => master.IsFinishReported && member.IsFinishReported && master.IsInRoom && member.IsInRoom);
            // The member leaves the room: the gathering's page shows again, its fade open.
            member.Click("Room/TopBar/BackButton");
            StepUntil(() => member.Has("DialogPrefab(Clone)/button1"));
            member.Click("DialogPrefab(Clone)/button1");
            StepUntil(() => member.Has("Gathering/_joiningRoot") && member.IsFadeOpen);
            Assert.False(member.Has("_loadingLayerObject/Fade/FadeSprite"));
            master.OpenReplayList();
            member.OpenReplayList();
            StepUntil(() => master.ReplayRowCount == 1 && member.ReplayRowCount == 1);
            var ranking = LitJson.JsonMapper.ToObject(_server.Handle("gathering/ranking", "{}", "", vid))["data"]["ranking"];
            Assert.Equal(vid + " 1", ranking[0]["user"]["viewer_id"] + " " + ranking[0]["score"]);
        }

        [Fact]
        public void AGuestWhoLeavesByTheBackButtonFreesItsSeatAtOnce_AnotherEntersTheRoomAndTheBattleStarts()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest"), next = NewClient("next");
            foreach (var c in new[] { owner, guest, next }) c.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn && next.IsLoggedIn);
            SeatGuest(owner, guest);
            // The room's back button asks first (its button keeps the text the room gave it); its leave is answered, so the owner's screen drops the guest.
            guest.Click("Room/TopBar/BackButton");
            StepUntil(() => guest.Dialog == "RoomBattle_0035 RoomBattle_0037");
            guest.Click("DialogPrefab(Clone)/button1");
            StepUntil(() => !guest.IsInRoom && owner.OpponentViewerId == 0);
            // The emptied seat shows no name: only the owner's own seat's _playerName is shown.
            StepUntil(() => !owner.Has("_playerName", 2));
            next.JoinRoom((string)owner.RoomId);
            StepUntil(() => next.RoomResult == "SUCCESS" && next.IsInRoom && owner.OpponentViewerId == next.ViewerId);
            foreach (var seat in new[] { owner, next })
            {
                PickStarterDeck(seat);
                seat.Click("m_btnReady");
            }
            StepUntil(() => owner.IsBattleStarted && next.IsBattleStarted);
        }

        /// <summary>A room battle the guest retires is listed in both players' replay lists (the owner's row won, the guest's lost), and the row replays it to its end.</summary>
        [Fact]
        public void ARoomBattleIsListedInBothPlayersReplayListsAndItsRowReplaysIt()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest");
            owner.Login();
            guest.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn);
            SeatGuest(owner, guest);
            foreach (var seat in new[] { owner, guest })
            {
                PickStarterDeck(seat);
                seat.Click("m_btnReady");
            }
            StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted && owner.IsInMulligan && guest.IsInMulligan);
            owner.SubmitMulligan();
            guest.SubmitMulligan();
            GuestRetiresAndBothListTheRoomBattle(owner, guest);
            Assert.True(owner.Has("_winLabel") && !owner.Has("_loseLabel") && guest.Has("_loseLabel") && !guest.Has("_winLabel"));
            owner.PressReplay();
            StepUntil(() => owner.ReplayLeft);
            Assert.Equal("WIN", (string)owner.ReplayResult);
        }

        [Fact]
        public void TheOwnerAsksTheSeatedGuestForFriendship_ThenKicksIt_TheGuestIsToldAndLeaves_AnotherEntersTheFreedSeat()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest"), next = NewClient("next");
            foreach (var c in new[] { owner, guest, next }) c.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn && next.IsLoggedIn);
            SeatGuest(owner, guest);
            // The guest's profile dialog; its button1 sends the friend request, answered as sent.
            owner.Click("_enemyDisplayPrefab/_friendAddButton");
            StepUntil(() => owner.Dialog == "OtherFriend_0031 OtherFriend_0032");
            owner.Answer("button1");
            StepUntil(() => owner.Dialog == "Dia_Friend_012_Title OK");
            owner.Answer("button1");
            StepUntil(() => !owner.Has("DialogPrefab(Clone)"));
            // The kick asks first; its button1 sends it: the guest is told and leaves, its seat freed.
            owner.Click("_enemyDisplayPrefab/_enemyKickButton");
            StepUntil(() => owner.Dialog == "RoomBattle_0043 OK" && owner.Has("DialogPrefab(Clone)/button1"));
            owner.Click("DialogPrefab(Clone)/button1");
            StepUntil(() => guest.DialogText == "RoomBattle_0046" && owner.OpponentViewerId == 0);
            guest.Answer("_closeButton");
            StepUntil(() => !guest.IsInRoom);
            next.JoinRoom((string)owner.RoomId);
            StepUntil(() => next.IsInRoom && owner.OpponentViewerId == next.ViewerId);
        }

        [Fact]
        public void AnOwnersFirstTurnChangeShowsOnBothSeatsAndHoldsForTheRoomsBattles()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest");
            foreach (var c in new[] { owner, guest }) c.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn);
            owner.JoinRoom(null);
            StepUntil(() => owner.IsInRoom);
            // From random to the owner first before the guest enters, then (the change answered) to the guest first, each seat from its own view.
            owner.Click("_firstTurnChangeButton");
            StepUntil(() => owner.Label("_firstTurnLabel") == "Battle_0430");
            guest.JoinRoom((string)owner.RoomId);
            StepUntil(() => guest.IsInRoom && owner.OpponentViewerId == guest.ViewerId && guest.Label("_firstTurnLabel") == "Battle_0431");
            owner.Click("_firstTurnChangeButton");
            StepUntil(() => owner.Label("_firstTurnLabel") == "Battle_0431" && guest.Label("_firstTurnLabel") == "Battle_0430");
            foreach (var seat in new[] { owner, guest }) PickStarterDeck(seat);
            for (int battle = 1; battle <= 2; battle++)
            {
                owner.Click("m_btnReady");
                guest.Click("m_btnReady");
                StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted && owner.IsInMulligan && guest.IsInMulligan);
                Assert.True((bool)guest.IsFirst && !(bool)owner.IsFirst);
                guest.RetireFromMenu();
                StepUntil(() => owner.IsInRoom && guest.IsInRoom);
            }
        }

        [Fact]
        public void AWatcherSeesTheOwnersFirstTurnChoiceAsItEntersAndBackFromABattle()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest"), watcher = NewClient("watcher");
            foreach (var c in new[] { owner, guest, watcher }) c.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn && watcher.IsLoggedIn);
            SeatGuest(owner, guest);
            owner.Click("_firstTurnChangeButton");
            StepUntil(() => owner.Label("_firstTurnLabel") == "Battle_0430");
            // The watcher shows the owner as the player: the owner first reads as the player's first turn.
            watcher.JoinRoom((string)owner.RoomId, true);
            StepUntil(() => watcher.IsInRoom && watcher.Label("_firstTurnLabel") == "Battle_0430");
            foreach (var seat in new[] { owner, guest }) PickStarterDeck(seat);
            owner.Click("m_btnReady");
            guest.Click("m_btnReady");
            StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted && owner.IsInMulligan && guest.IsInMulligan && watcher.IsBattleStarted && watcher.Has("PlayerKeepZone"));
            // The watcher sees both first hands open, with their names.
            foreach (var isPlayer in new[] { true, false })
                Assert.Equal(((string)watcher.Hand(isPlayer)).Split(',').Length, ((string)watcher.HandNames(isPlayer)).Split(',').Length);
            guest.RetireFromMenu();
            StepUntil(() => owner.IsInRoom && guest.IsInRoom && watcher.IsInRoom && watcher.Label("_firstTurnLabel") == "Battle_0430");
        }

        [Fact]
        public void AWatcherBackInTheRoomAfterABattleSeesTheRoomScreenAndFollowsTheNextBattle()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest"), watcher = NewClient("watcher");
            foreach (var c in new[] { owner, guest, watcher }) c.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn && watcher.IsLoggedIn);
            owner.JoinRoom(null);
            StepUntil(() => owner.IsInRoom);
            // The watcher comes before the guest.
            watcher.JoinRoom((string)owner.RoomId, true);
            StepUntil(() => watcher.IsInRoom);
            guest.JoinRoom((string)owner.RoomId);
            StepUntil(() => guest.IsInRoom && owner.OpponentViewerId == guest.ViewerId);
            foreach (var seat in new[] { owner, guest }) PickStarterDeck(seat);
            // The second battle ends by a retire during the mulligan.
            for (int battle = 1; battle <= 3; battle++)
            {
                owner.Click("m_btnReady");
                guest.Click("m_btnReady");
                StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted && owner.IsInMulligan && guest.IsInMulligan);
                if (battle != 2)
                {
                    owner.SubmitMulligan();
                    guest.SubmitMulligan();
                }
                StepUntil(() => watcher.IsBattleStarted && (battle == 2 ? watcher.Has("PlayerKeepZone") : watcher.CurrentTurn == 1 && owner.CurrentTurn == 1));
                guest.RetireFromMenu();
                // Back in the room, the watcher's room screen shows (its panel faded in) with both seats.
                StepUntil(() => owner.IsInRoom && guest.IsInRoom && watcher.IsInRoom && watcher.RoomPanelAlpha == 1f);
            }
        }

        /// <summary>In a two-pick room each seat's deck creation opens the draft's class pick; each drafts its deck
        /// (fifteen picks) and both ready: the battle starts with the drafted decks.</summary>
        [Fact]
        public void InATwoPickRoomEachSeatDraftsItsDeck_AndBothReadyStartTheBattle()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest");
            foreach (var c in new[] { owner, guest }) c.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn);
            owner.JoinRoom(null, false, true);
            StepUntil(() => owner.IsInRoom);
            guest.JoinRoom((string)owner.RoomId, false, true);
            StepUntil(() => guest.IsInRoom && owner.OpponentViewerId == guest.ViewerId);
            foreach (var seat in new[] { owner, guest })
            {
                StepUntil(() => seat.Has("_deckCreateButtonObj"));
                seat.Click("_deckCreateButtonObj");
                StepUntil(() => seat.Has("_roomTwoPickUI/_classSelectPrefab(Clone)"));
            }
            foreach (var seat in new[] { owner, guest })
            {
                StepUntil(() => seat.Has("ClassObjs1"));
                seat.Click("ClassObjs1");
                StepUntil(() => seat.Has("DecideButton"));
                seat.Click("DecideButton");
                for (int pick = 0; pick < 15; pick++)
                {
                    StepUntil(() => seat.Has("_cardSelectPrefab(Clone)/_leftButton") && seat.Label("_pickCountLabel") == pick * 2 + "/30");
                    seat.Click("_cardSelectPrefab(Clone)/_leftButton");
                }
                StepUntil(() => !seat.Has("_cardSelectPrefab(Clone)") && seat.Has("m_btnReady"));
            }
            owner.Click("m_btnReady");
            guest.Click("m_btnReady");
            StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted && owner.Has("MulliganDecideButton") && guest.Has("MulliganDecideButton"));
            // A retire ends the battle (open_room_two_pick_battle/finish): it is in both replay lists.
            owner.Click("MulliganDecideButton");
            guest.Click("MulliganDecideButton");
            GuestRetiresAndBothListTheRoomBattle(owner, guest);
        }

        /// <summary>The guest retires in turn 1: both are back in the room and the battle is in both replay lists.</summary>
        private void GuestRetiresAndBothListTheRoomBattle(dynamic owner, dynamic guest)
        {
            StepUntil(() => owner.CurrentTurn == 1 && guest.CurrentTurn == 1);
            guest.RetireFromMenu();
            StepUntil(() => owner.IsFinishReported && guest.IsFinishReported && owner.IsInRoom && guest.IsInRoom);
            owner.OpenReplayList();
            guest.OpenReplayList();
            StepUntil(() => owner.ReplayRowCount == 1 && guest.ReplayRowCount == 1);
        }

        /// <summary>A watcher decides nothing in the players' mulligan: its battle screen shows no decide button.</summary>
        [Fact]
        public void AWatchersBattleScreenShowsNoMulliganDecideButtonWhileThePlayersChoose()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest"), watcher = NewClient("watcher");
            foreach (var c in new[] { owner, guest, watcher }) c.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn && watcher.IsLoggedIn);
            owner.JoinRoom(null);
            StepUntil(() => owner.IsInRoom);
            watcher.JoinRoom((string)owner.RoomId, true);
            StepUntil(() => watcher.IsInRoom);
            guest.JoinRoom((string)owner.RoomId);
            StepUntil(() => guest.IsInRoom && owner.OpponentViewerId == guest.ViewerId);
            foreach (var seat in new[] { owner, guest })
            {
                PickStarterDeck(seat);
                seat.Click("m_btnReady");
            }
            // Both players in their mulligan, undecided; the watcher's battle screen open.
            StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted && owner.IsInMulligan && guest.IsInMulligan && watcher.Has("BattleSubUI"));
            Assert.True(owner.Has("MulliganDecideButton"));
            Assert.False(watcher.Has("MulliganDecideButton"));
            // The guest never decides: its mulligan timer's end decides it, and the battle starts for both.
            owner.SubmitMulligan();
            StepUntil(() => owner.CurrentTurn == 1 && guest.CurrentTurn == 1);
        }

        /// <summary>
        /// A watcher's wrong room id, keyed on the home's room menu, is refused by the server: its error dialog's button goes
        /// back home, the home itself, whose fade opens and whose footer shows.
        /// </summary>
        [Fact]
        public void AWatchersWrongRoomIdGoesBackHomeWithItsFadeOpen()
        {
            _server.NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP;
            dynamic watcher = NewClient("watcher");
            watcher.Login();
            StepUntil(() => watcher.IsLoggedIn);
            watcher.OpenHome();
            StepUntil(() => watcher.IsFadeOpen && watcher.Has("_Footer/_underButtons2"));
            // The battle tab's room menu, its watch button (each clicked until its page has moved in), the keypad's wrong id.
            string[] menu = { "_Footer/_underButtons2", "_roomMatchButton", "_roomWatchButton", "IdInputPrefab/9" };
            for (int i = 0; i + 1 < menu.Length; i++)
                StepUntil(() => watcher.Has(menu[i + 1]) || watcher.Has(menu[i]) && watcher.Click(menu[i]) && false);
            for (int digit = 0; digit < 5; digit++)
                watcher.Click("IdInputPrefab/9");
            watcher.Click("DialogPrefab(Clone)/button1");
            StepUntil(() => watcher.Dialog == "ErrorHeader_DEFAULT System_0010");
            watcher.Answer("button1");
            StepUntil(() => watcher.IsFadeOpen && watcher.Has("_Footer/_currentMarks0"));
        }
    }

    /// <summary>
    /// One client of the program, run in its own load context: the account (Certification), the
    /// matching task, the realtime agent, and the network battle that the program builds after
    /// the server's BattleStart.
    /// </summary>
    public class OnlineClient
    {
        private readonly NetworkManager _manager;
        private RealTimeNetworkBattleAgent _agent;

        public bool IsLoggedIn { get; private set; }
        public int MatchingState { get; private set; }
        public string BattleId { get; private set; }
        public bool IsBattleStarted { get { return _battle != null; } }

        /// <summary>The program started; logged in (atTitle: left at its title, the data folder's account kept).</summary>
        public OnlineClient(string dataDir, string resourcesDir, bool atTitle)
        {
            PlayerLoopRunner.Reset();
            Application.DataRoot = dataDir;
            Resources.ResourcesRoot = resourcesDir;
            // The sub UI container's prefab holds its camera, the turn-based manager's prefab the
            // realtime agent (the stand-in's prefabs are blank).
            Resources.PlaceholderFactory = (path, type) =>
            {
                if (path.EndsWith("_TurnBaseManager") && type == typeof(GameObject))
                    return Resources.Load<RealTimeNetworkBattleAgent>(path).gameObject;
                if (!path.EndsWith("_SubUIContainer") || type != typeof(GameObject))
                    return null;
                var container = new GameObject("_SubUIContainer");
                new GameObject("Camera").AddComponent<Camera>().transform.parent = container.transform;
                container.SetActive(false);
                return container;
            };
            // The program's boot: its managers, the UI manager and GameMgr (the title it shows then is left alone).
            var boot = new GameObject("BootSystem").AddComponent<BootSystem>();
            while (!boot.IsBootFinished)
                PlayerLoopRunner.Step();
            _manager = Toolbox.NetworkManager;
            if (atTitle)
                return;
            Certification.InitializeFileds();
            PlayerPrefs.DeleteAll();
            _manager.Certification();
            Global.IS_LOAD_ALLDONE = true;
            // The common effects, as SetUp's loading starts them.
            GameMgr.GetIns().Init();
            Wizard.Battle.Card.CardBasePrm.LoadMaster();
        }

        public void Step()
        {
            PlayerLoopRunner.Step();
            ResultBeforeArenaFinish |= Wizard.Data.ArenaBattleFinish == null && UnityEngine.Object.FindObjectsOfType<BattleResultUIController>().Any(r => r.IsResultOn);
        }

        //! The result screen showed while the arena's finish was unanswered (its holder cleared by the finish task).
        public bool ResultBeforeArenaFinish { get; private set; }

        public int ViewerId { get { return Certification.ViewerId; } }

        public void Login()
        {
            var certification = _manager._certification;
            _manager.StartCoroutine(certification.Login());
            _manager.StartCoroutine(Wait(() => certification.IsLoginDone, () => IsLoggedIn = certification.LoginResultCode == 1));
        }

        private static System.Collections.IEnumerator Wait(Func<bool> done, Action then)
        {
            while (!done())
                yield return null;
            then();
        }

        /// <summary>
        /// Asks the server to match (do_matching) until it pairs this player, then joins the
        /// battle on the realtime node: InitNetwork, InitBattle; the battle scene loads once matched.
        /// </summary>
        public void StartMatching(int deckNo, int classId, bool twoPick = false, bool sealedRun = false)
        {
            // The deck selection's choice: the player's class.
            GameMgr.GetIns().GetDataMgr().SetPlayerCharaIdByClassId(classId, true);
            Data.CurrentFormat = twoPick ? Format.TwoPick : sealedRun ? Format.Sealed : Format.Rotation;
            GameMgr.GetIns().GetDataMgr().m_BattleType = twoPick ? DataMgr.BattleType.TwoPick : sealedRun ? DataMgr.BattleType.Sealed : DataMgr.BattleType.FreeBattle;
            // The mode's matching names the battle's finish task.
            _finishTask = twoPick ? new Matching_TwoPick() : sealedRun ? new Matching_Sealed() : new Matching_Free();
            _matching = _manager.StartCoroutine(Matching(deckNo, twoPick, sealedRun));
        }

        private Coroutine _matching;
        public bool IsMatchingCancelled { get; private set; }

        /// <summary>The matching's cancel (Matching.QuitMatching): no more asking, back to the deck selection, which asks for the decks (Matching_Free.GotoDeckSelectScene).</summary>
        public void CancelMatching()
        {
            _manager.StopCoroutine(_matching);
            var task = new Wizard.DeckInfoTask(false);
            task.SetParameter(Data.CurrentFormat);
            _manager.StartCoroutine(_manager.Connect(task, r => IsMatchingCancelled = true));
        }

        private Matching _finishTask;

        private System.Collections.IEnumerator Matching(int deckNo, bool twoPick, bool sealedRun)
        {
            int needInit = 1;
            while (MatchingState != (int)global::Matching.DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED)
            {
                DoMatchingBase task = twoPick ? new Wizard.Scripts.Network.Task.Arena.TwoPick.TwoPickDoMatchingTask() : sealedRun ? new SealedBattleDoMatchingTask(deckNo, needInit, needInit == 1 ? 1 : 2) : new FreeBattleDoMatchingTask();
                task.SetParameter(deckNo, needInit, needInit == 1 ? 1 : 2);
                needInit = 0;
                bool done = false;
                yield return _manager.Connect(task, r => done = true, r => done = true, c => done = true);
                MatchingState = Data.DoMatchingDetail.data.matchingState;
                if (MatchingState != (int)global::Matching.DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED)
                    yield return new WaitForSeconds(0.2f);
            }
            BattleId = Data.DoMatchingDetail.data.battleId;

            // The turn-based manager's prefab carries the agent; the stand-in's prefabs are blank.
            _agent = new GameObject("_TurnBaseManager").AddComponent<RealTimeNetworkBattleAgent>();
            _agent.OnMatchingReceiveUri += OnMatchingReceive;
            _agent.Connect(ViewerId, BattleId, null, null);
            while (!_agent.IsOpen())
                yield return null;
            _agent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.InitNetwork, new Dictionary<string, object>(), null, false, -1, false, false);
            while (!_agent.IsInitNetworkSuccess())
                yield return null;
            _agent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Connect);
            _agent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.InitBattle);
            _agent.StartGungnir();
        }

        /// <summary>
        /// As the matching does (Matching.ReactionReceiveUri): Matched starts the battle load (the
        /// battle scene opens, BattleUI builds the battle and its enemy AI as the program calls
        /// it, SBattleLoad sets it up from the matched decks and tells the node Loaded). The
        /// matching made for the load takes the node's messages from then on: its BattleStart
        /// prepares the start that the battle scene waits for.
        /// </summary>
        private void OnMatchingReceive(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data)
        {
            if (uri != NetworkBattleDefine.NetworkBattleURI.Matched)
                return;
            _agent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.StartLoad);
            RealTimeNetworkAgent.FinishTaskBase = _finishTask.GetBattleFinishTask();
            new BattleLoad().Load();
        }

        /// <summary>The free match's battle load (Matching.StartBattleLoad).</summary>
        private sealed class BattleLoad : Matching_Free
        {
            public void Load()
            {
                StartBattleLoad();
            }
        }

        /// <summary>The battle once the battle scene has started it.</summary>
        private NetworkBattleManagerBase _battle
        {
            get
            {
                var load = UnityEngine.Object.FindObjectOfType<SBattleLoad>();
                return load != null && load.IsBattleSceneStarted ? BattleManagerBase.GetIns() as NetworkBattleManagerBase : null;
            }
        }

        public int ReplayOpponentViewerId { get; private set; }
        public int ReplayFirstTurn { get; private set; }
        public int ReplayDeckCount { get; private set; }
        public int ReplayPlayCount { get; private set; }
        public int DeckCount { get { return GameMgr.GetIns().GetNetworkUserInfoData().GetSelfDeck().Count; } }

        /// <summary>Asks for the finished battle's replay detail.</summary>
        public void AskReplay()
        {
            _manager.StartCoroutine(Replay());
        }

        private System.Collections.IEnumerator Replay()
        {
            var detail = new ReplayDetailTask();
            detail.SetParameter(ViewerId, long.Parse(BattleId));
            yield return _manager.Connect(detail, r => { });
            var info = Data.ReplayBattleInfo;
            ReplayFirstTurn = info.first_turn;
            ReplayDeckCount = info.deck.Count;
            ReplayPlayCount = info.play_list.TryGetValue("playlist", out object list) ? ((List<object>)list).Count : -1;
            ReplayOpponentViewerId = info.opponent_viewer_id;
        }

        public List<string> Exceptions { get; } = new List<string>();

        /// <summary>The home screen's replay button (MyPageOtherButtons.OnBtnReplay): the server's list, then its dialog.</summary>
        public void OpenReplayList()
        {
            if (ToolboxGame.UIManager == null)
                new GameObject("UIManager").AddComponent<UIManager>();
            _manager.StartCoroutine(HomeThenReplayList());
        }

        // The result's home button leaves the battle for the home screen, whose replay button asks the list once
        // the home screen shows (the leave forgets the battle's opponent then). The battle screen left is dropped:
        // the player's next battle is made on a new one, which this client's home screen (no effects) does not bring about.
        private System.Collections.IEnumerator HomeThenReplayList()
        {
            var load = new LoadTask();
            load.SetParameter();
            yield return _manager.Connect(load, null, null, null);
            // Back in a room after its battle (the battle dropped already), the home opens from the room screen (or the gathering's page left to).
            if (UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Room) || UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Gathering))
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
            else
                GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.MyPage, null, p => p.IsDestroy_CurrentView = true);
            while (UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage)
                yield return null;
            var task = new ReplayInfoTask();
            task.SetParameter();
            yield return _manager.Connect(task, r => ReplayDialog.Create());
        }

        public int ReplayRowCount { get { return UnityEngine.Object.FindObjectsOfType<ReplayDialogContent>().Count(c => c.transform.Find("ReplayButton") != null); } }

        /// <summary>The replays recorded on the device are deleted (NewReplayBattleMgr.DeleteReplayFiles); the last replay's result is forgotten.</summary>
        public void ForgetDeviceReplays()
        {
            NewReplayBattleMgr.DeleteReplayFiles();
            ReplayResult = null;
        }

        /// <summary>A row's replay button; the errors logged while the replay is the battle, or its screen still shows, are kept.</summary>
        public void PressReplay()
        {
            Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception && (Replaying != null || UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle))) Exceptions.Add(text + trace); };
            var row = UnityEngine.Object.FindObjectsOfType<ReplayDialogContent>().First();
            row.transform.Find("ReplayButton").gameObject.SendMessage("OnClick");
        }

        private NetworkReplayBattleMgr Replaying { get { return BattleManagerBase.GetIns() as NetworkReplayBattleMgr; } }

        /// <summary>The recorded deal's first hand stands in the replay's mulligan keep zone.</summary>
        public bool ReplayDealt
        {
            get
            {
                var keep = Replaying != null ? GameObject.Find("PlayerKeepZone") : null;
                return keep != null && keep.transform.childCount == 3;
            }
        }

        /// <summary>The replay's own result and the turns both sides played, as its recorded finish ended it; its player's status panel as last shown.</summary>
        public string ReplayResult { get; private set; }
        public int ReplayTurns { get; private set; }
        public string ReplayPanel { get; private set; }
        /// <summary>The cards on the replay's boards (FieldCard | EFieldCard), as last shown, by card name less the index.</summary>
        public string ReplayBoard { get; private set; }

        /// <summary>The replay has ended and the program has gone where it goes after a replay.</summary>
        public bool ReplayLeft
        {
            get
            {
                if (Replaying != null && Replaying.BattlePlayer?.BattleView?.StatusParentPanel != null)
                    ReplayPanel = string.Join(" ", Replaying.BattlePlayer.BattleView.StatusParentPanel.GetComponentsInChildren<UILabel>(true)
                        .Where(l => l.name == "DeckLabel" || l.name == "PPLabel" || l.name == "PPMaxLabel").Select(l => l.name + " " + l.text)) + " of " + Replaying.BattlePlayer.DeckCardList.Count;
                var boards = Replaying != null ? new[] { GameObject.Find("FieldCard"), GameObject.Find("EFieldCard") } : null;
                if (boards != null && boards.All(board => board != null))
                    ReplayBoard = string.Join(" | ", boards.Select(board => string.Join(" ", board.transform.Cast<Transform>().Select(t => t.name.Substring(0, t.name.LastIndexOf('_'))).OrderBy(n => n))));
                if (Replaying != null && Replaying.IsBattleEnd)
                {
                    ReplayResult = Replaying.BattleResult.ToString();
                    ReplayTurns = Replaying.BattlePlayer.Turn + Replaying.BattleEnemy.Turn;
                }
                return ReplayResult != null && BattleManagerBase.GetIns() == null && UIManager.GetInstance().GetCurrentScene() == Data.ReplayBattleInfo.ReplayEndBackScene;
            }
        }

        /// <summary>The device replay moved to a recorded turn has reached that turn's start (NewReplayBattleMgr.IsRightAfterMoveTurn).</summary>
        public bool ReplayMovedToTurn { get { return Replaying is NewReplayBattleMgr replay && replay.IsRightAfterMoveTurn; } }
        public int ReplayPlayedTurns { get { return Replaying is NewReplayBattleMgr replay ? replay.PlayedTurnCount : 0; } }

        /// <summary>The move-turn list's item of the turn being played lies within the list's view.</summary>
        public bool PlayedTurnInMoveTurnList
        {
            get
            {
                var replay = (NewReplayBattleMgr)Replaying;
                var list = replay.MoveTurnWindow.InnerPanel.GetComponent<ReplayMoveTurnPanel>();
                var clip = list.ScrollView.panel.finalClipRegion;
                var at = list.ScrollView.panel.cachedTransform.InverseTransformPoint(list.LogGrid.transform.GetChild(replay.PlayedTurnCount - 1).position);
                return Mathf.Abs(at.y - clip.y) < clip.w * 0.5f;
            }
        }

        /// <summary>The player's cemetery count as its status panel shows it (GraveLabel).</summary>
        public string PlayerGraveLabel { get { return ((UILabel)typeof(PlayerStatusPanelControl).GetField("GraveLabel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_battle.BattlePlayer.StatusPanelControl)).text; } }

        /// <summary>Both sides as the battle (or its replay) shows them: leader life and board, hand, PP.</summary>
        public string Sides { get { return string.Join(" / ", new Wizard.Battle.Player.BattlePlayerBase[] { _battle.BattlePlayer, _battle.BattleEnemy }.Select(side => Board(side) + " hand " + side.HandCardList.Count + " pp " + side.Pp)); } }

        public string ReplaySides { get { return Replaying.GetType().Name + " " + Replaying.BattlePlayer.GetType().Name + " " + Replaying.BattleEnemy.GetType().Name; } }
        public int ReplayPlayerClan { get { return (int)Replaying.BattlePlayer.Class.Clan; } }

        public string State
        {
            get
            {
                if (BattleManagerBase.GetIns() is NetworkReplayBattleMgr replaying)
                    return "replay started " + replaying.SBattleLoad?.IsBattleSceneStarted + " phase " + replaying.GetCurrentPhase() + " vfxEnd " + replaying.VfxMgr.IsEnd + " errors " + Exceptions.Count + (Exceptions.Count > 0 ? " " + Exceptions[0] : "");
                if (_room != null)
                    return "room " + _room.ConnectRoomResultType + " id " + _room.RoomID + " agent " + (ToolboxGame.RealTimeNetworkAgent != null ? ToolboxGame.RealTimeNetworkAgent.IsOpen() + "/" + ToolboxGame.RealTimeNetworkAgent.IsInitNetworkSuccess() + "/" + ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus : "none")
                        + " oppo " + _room.OppoCtrl?.Target?.ViewerId + " connected " + _roomConnected;
                var net = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
                if (net != null && net.IsBattleEnd)
                    return "ended " + net.BattleResult + " judged " + net.JudgeResultReceiveCode + " finish " + (Wizard.Data.FreeMatchFinish.data == null ? "none" : Wizard.Data.FreeMatchFinish.data.IsProcessed.ToString());
                return _agent == null ? "no agent" : "status " + _agent.CurrentMatchingStatus + " stock " + _agent.StockReceiveCount + " emit " + _agent.StockEmitCount
                    + (_battle == null ? "" : " vfxEnd " + _battle.VfxMgr.IsEnd + " echo " + _battle.IsEchoWait() + " turn " + _battle.CurrentTurn + " self " + _battle.BattlePlayer.IsSelfTurn + " recvSeq " + _battle.GetNetworkBattleReceiver().LastAppliedSequence);
            }
        }

        private Wizard.RoomMatch.RoomConnectController _room;
        private bool _roomConnected;

        /// <summary>
        /// Makes a room (roomId null) or enters one, as the home screen's room menu joins it
        /// (MyPageItemBattle.JoinRoomSub): a room connection controller that creates or enters the
        /// room on the server, then on the realtime node.
        /// </summary>
        public void JoinRoom(string roomId, bool watch = false, bool twoPick = false)
        {
            if (ToolboxGame.UIManager == null)
                new GameObject("UIManager").AddComponent<UIManager>();
            var load = new LoadTask();
            load.SetParameter();
            _manager.StartCoroutine(JoinRoomAfter(load, roomId, watch, twoPick));
        }

        private System.Collections.IEnumerator JoinRoomAfter(LoadTask load, string roomId, bool watch, bool twoPick)
        {
            yield return _manager.Connect(load, null, null, null);
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;
            var parameter = new Wizard.BattleParameter(twoPick ? NetworkDefine.ServerBattleType.RoomTwoPick : NetworkDefine.ServerBattleType.OpenRoom, Format.Rotation, twoPick ? TwoPickFormat.Normal : TwoPickFormat.None, Wizard.RoomMatch.RoomConnectController.BattleRule.Bo1, false);
            _room = new Wizard.RoomMatch.RoomConnectController(new Wizard.RoomMatch.RoomConnectController.InitializeParameter(
                roomId == null ? Wizard.RoomMatch.RoomConnectController.PositionMode.OWNER : watch ? Wizard.RoomMatch.RoomConnectController.PositionMode.WATCHER : Wizard.RoomMatch.RoomConnectController.PositionMode.VISITOR, parameter, roomId));
            _room.OnConnectDone += () => _roomConnected = true;
            yield return _room.StartConnect("");
            // Connected, the room screen opens and takes the room's messages.
            if (_roomConnected)
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room);
        }

        /// <summary>The gathering's page (its chat), as the home's gathering menu opens it.</summary>
        public void OpenGathering()
        {
            if (ToolboxGame.UIManager == null)
                new GameObject("UIManager").AddComponent<UIManager>();
            var load = new LoadTask();
            load.SetParameter();
            _manager.StartCoroutine(_manager.Connect(load, r =>
            {
                // The held cards, as the set-up scene keeps them from the load (SetUp.BuildFirstScene).
                GameMgr.GetIns().GetDataMgr().SetUserOwnCardData(Data.Load.data.UserCardList.GroupBy(c => c.card_id).ToDictionary(g => g.Key, g => g.First().number));
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
            }));
        }

        /// <summary>The two-pick screen, as the arena page opens it.</summary>
        public void OpenTwoPick()
        {
            if (ToolboxGame.UIManager == null)
                new GameObject("UIManager").AddComponent<UIManager>();
            var load = new LoadTask();
            load.SetParameter();
            _manager.StartCoroutine(_manager.Connect(load, r => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick)));
        }

        /// <summary>The two-pick screen shows, its fade open.</summary>
        public bool IsTwoPickShown { get { return UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.TwoPick) && UIManager.GetInstance().IsFadeIn; } }

        /// <summary>The home screen, as the title's start opens it once the home's data is loaded.</summary>
        public void OpenHome()
        {
            var load = new LoadTask();
            load.SetParameter();
            _manager.StartCoroutine(_manager.Connect(load, r => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage)));
        }

        /// <summary>The screen shows: UIManager's fade is open.</summary>
        public bool IsFadeOpen { get { return UIManager.GetInstance().IsFadeIn; } }

        /// <summary>The program ends where it is, as the player's quit: its quit, its preferences saved, its connections gone with it.</summary>
        public void Quit()
        {
            Application.Quit();
            PlayerPrefs.Save();
            foreach (var agent in UnityEngine.Object.FindObjectsOfType<RealTimeNetworkAgent>())
                agent.ManagerClose();
        }

        /// <summary>The home's data (load/index), as the title's start loads it.</summary>
        public void Load()
        {
            var load = new LoadTask();
            load.SetParameter();
            _manager.StartCoroutine(_manager.Connect(load, r => IsLoaded = true));
        }

        public bool IsLoaded { get; private set; }
        public bool IsTurnEndEnabled { get { return Has("_turnEndButton") && Find("_turnEndButton", 1).GetComponent<UIButton>().isEnabled; } }
        /// <summary>The recorder of the battle's moves for a recovery (a resumed battle's comes when its log is synced).</summary>
        public string RecoveryRecorder { get { return _battle.RecoveryRecordManager.GetType().Name; } }

        /// <summary>The result screen shows its home button (its buttons laid out, the result's animation done).</summary>
        public bool IsResultHomeShown { get { return UnityEngine.Object.FindObjectsOfType<BattleResultUIController>().Any(r => r.ButtonGrid.gameObject.activeInHierarchy && r.HomeBtnObj.gameObject.activeInHierarchy); } }

        private DialogBase _answered;

        /// <summary>The open dialog's title and first button's text (null: none but one answered).</summary>
        public string Dialog
        {
            get
            {
                var dialog = UIManager.GetInstance() != null ? UIManager.GetInstance().NowOpenDialog : null;
                return dialog == null || dialog == _answered ? null
                    : dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text + " " + dialog.transform.Find("_button1Label").GetComponent<UILabel>().text;
            }
        }

        public string DialogText { get { return UIManager.GetInstance().NowOpenDialog?.GetText(); } }

        public void Answer(string button)
        {
            _answered = UIManager.GetInstance().NowOpenDialog;
            _answered.transform.Find(button).gameObject.SendMessage("OnClick");
        }

        /// <summary>The cards shown in the hands and on the boards (the other side's view: opponent first), by name less the side (in their zone's order if asked).</summary>
        public string Screen(bool asOther, bool inZoneOrder = false)
        {
            var zones = asOther ? new[] { "EHandDeck", "EFieldCard", "HandDeck", "FieldCard" } : new[] { "HandDeck", "FieldCard", "EHandDeck", "EFieldCard" };
            return string.Join(" | ", zones.Select(z => string.Join(" ", GameObject.Find(z).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
                .Select(t => t.name.Replace("_P_", "_").Replace("_E_", "_")).OrderBy(n => inZoneOrder ? "" : n))));
        }

        /// <summary>How many cards a zone (PlayerKeepZone, HandDeck, ...) shows (0: none, or no such zone).</summary>
        public int Shown(string zone)
        {
            var o = GameObject.Find(zone);
            return o == null ? 0 : o.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        }

        public string Label(string path)
        {
            return Find(path, 1).GetComponent<UILabel>().text;
        }

        /// <summary>Whether the label at the path is switched on (drawn; the player's tree marks one off '(off)').</summary>
        public bool Shows(string path)
        {
            return Find(path, 1).GetComponent<UILabel>().enabled;
        }

        public bool Has(string path, int nth = 1)
        {
            try { return Find(path, nth) != null; } catch (InvalidOperationException) { return false; }
        }

        /// <summary>Clicks the Nth active object whose path ends with PATH, in tree order, as the player's click does.</summary>
        public bool Click(string path, int nth = 1)
        {
            Find(path, nth).gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return true;
        }

        //! Clicks the deck frame of the deck list that shows the deck's name.
        public void ClickDeck(string name)
        {
            UnityEngine.Object.FindObjectsOfType<UILabel>().First(l => l.name == "_deckNameLabel" && l.text == name && l.transform.parent.name == "_deckFrameOriginal")
                .transform.parent.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        private static Transform Find(string path, int nth)
        {
            Func<Transform, string> pathOf = null;
            pathOf = t => t.parent == null ? t.name : pathOf(t.parent) + "/" + t.name;
            Func<Transform, IEnumerable<Transform>> inTreeOrder = null;
            inTreeOrder = t => t.gameObject.activeInHierarchy ? new[] { t }.Concat(t.Cast<Transform>().SelectMany(inTreeOrder)) : Enumerable.Empty<Transform>();
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(inTreeOrder)
                .Where(t => ("/" + pathOf(t)).EndsWith("/" + path)).Skip(nth - 1).First();
        }

        /// <summary>
        /// Enters a room by its id as the room id dialog takes it (IDInput.StartInputDialog): each
        /// digit's key clicked, then the dialog's decide button.
        /// </summary>
        public void EnterRoomByKeypad(string roomId)
        {
            if (ToolboxGame.UIManager == null)
                new GameObject("UIManager").AddComponent<UIManager>();
            _room = null;
            _roomConnected = false;
            IDInput.StartInputDialog("", 5, id => JoinRoom(id));
            _keypad = UnityEngine.Object.FindObjectsOfType<IDInput>().Last();
            _manager.StartCoroutine(TypeOnKeypad(roomId));
        }

        private IDInput _keypad;

        // The keys are typed once the dialog has set itself up (the keypad disables its decide button first).
        private System.Collections.IEnumerator TypeOnKeypad(string roomId)
        {
            yield return new WaitForSeconds(0.1f);
            foreach (char digit in roomId)
                _keypad.transform.Find(digit.ToString()).gameObject.SendMessage("OnClick");
            _keypad.CurrentDialogBase.transform.Find("button1").gameObject.SendMessage("OnClick");
        }

        public string RoomResult { get { return _room == null ? "IDLE" : _room.ConnectRoomResultType.ToString(); } }
        public bool IsRoomConnected { get { return _roomConnected || (_room != null && _room.ConnectRoomResultType != Wizard.RoomMatch.RoomConnectController.ConnectRoomResult.SUCCESS && _room.ConnectRoomResultType != Wizard.RoomMatch.RoomConnectController.ConnectRoomResult.IDLE); } }
        public string RoomId { get { return _room.RoomID; } }
        public int OpponentStamp { get { return _room.OppoCtrl.Target.LastEmoteId; } }

        public void SendStamp(int id)
        {
            _room.OwnCtrl.Emote(id);
        }

        public bool IsInMulligan { get { return _battle.MulliganMgr != null && _battle.VfxMgr.IsEnd; } }
        public int CurrentTurn { get { return _battle.CurrentTurn; } }

        public void SubmitMulligan(int giveBack = 0)
        {
            _battle.MulliganSwapCards.AddRange(_battle.BattlePlayer.HandCardList.Take(giveBack));
            _battle.MulliganSubmit();
        }

        /// <summary>A side's hand after the mulligan (its first three cards) by card index, each with whether its view shows.</summary>
        public string MulliganHand(bool isPlayer)
        {
            return string.Join(",", _battle.GetBattlePlayer(isPlayer).HandCardList.Take(3).Select(c => c.Index + ":" + (c.BattleCardView != null && c.BattleCardView.GameObject.activeInHierarchy)).OrderBy(t => t));
        }

        /// <summary>The names a side's hand shows (its cards' name labels switched on), each with the card's index.</summary>
        public string HandNames(bool isPlayer)
        {
            return string.Join(",", _battle.GetBattlePlayer(isPlayer).HandCardList.Where(c => c.BattleCardView.CardTemplate.NormalNameLabelTemp.enabled)
                .Select(c => c.Index + ":" + c.BattleCardView.CardTemplate.NormalNameLabelTemp.text).OrderBy(t => t));
        }

        /// <summary>A side's hand, each card's index and id.</summary>
        public string Hand(bool isPlayer)
        {
            return string.Join(",", _battle.GetBattlePlayer(isPlayer).HandCardList.Select(c => c.Index + ":" + c.CardId).OrderBy(t => t));
        }

        public bool IsFirst { get { return _battle.IsFirst; } }
        public int PlayerClan { get { return (int)_battle.BattlePlayer.Class.Clan; } }
        public int EnemyClan { get { return (int)_battle.BattleEnemy.Class.Clan; } }
        public List<int> PlayerCardIds { get { return _battle.BattlePlayer.DeckCardList.Concat(_battle.BattlePlayer.HandCardList).Select(c => c.CardId).ToList(); } }
        public int OpponentViewerId { get { return _room != null ? _room.OppoCtrl.Target.ViewerId : GameMgr.GetIns().GetNetworkUserInfoData().GetOpponentUserID(); } }
        public bool IsPlayerTurn { get { return _battle.BattlePlayer.IsSelfTurn; } }
        public int PlayerTurnCount { get { return _battle.BattlePlayer.Turn; } }
        public List<int> PlayerInPlayIds { get { return _battle.BattlePlayer.InPlayCards.Select(c => c.CardId).ToList(); } }
        public List<int> EnemyInPlayIds { get { return _battle.BattleEnemy.InPlayCards.Select(c => c.CardId).ToList(); } }

        /// <summary>Plays the first follower (spell: or any card) in hand the play points allow, as the player would; its card id (0: none).</summary>
        public int PlayFirstPlayableCard(bool spell = false)
        {
            var player = _battle.BattlePlayer;
            var card = player.HandCardList.FirstOrDefault(c => (spell || c.IsUnit) && c.Cost <= player.Pp);
            if (card == null)
                return 0;
            _battle.VfxMgr.RegisterSequentialVfx(_battle.OperateMgr.PlayCard(card, true));
            return card.CardId;
        }

        /// <summary>Evolves the first follower in play the side may evolve, as the evolve touch does (CheckEvolutionCardProcessor, EvolutionCardProcessor); its card id (0: none).</summary>
        public int Evolve()
        {
            var player = _battle.BattlePlayer;
            var card = player.InPlayCards.FirstOrDefault(c => player.CanEvolve(c));
            if (card == null)
                return 0;
            _battle.OperateMgr.BeforeEvolutionCard(card);
            _battle.VfxMgr.RegisterSequentialVfx(_battle.OperateMgr.EvolutionCard(card, true));
            return card.CardId;
        }

        /// <summary>
        /// Plays the first card in hand whose fanfare picks a target, on the first enemy follower, as the
        /// touch does once the target is picked (PlayCardProcessor: the completed pick is sent, then the play).
        /// </summary>
        /// <summary>The connection to the node stops sending (as a lost one), unknown to the program; the socket, to abort at the quit.</summary>
        public System.Net.WebSockets.ClientWebSocket CutSending()
        {
            var field = typeof(BestHTTP.SocketIO.SocketManager).GetField("webSocket", BindingFlags.NonPublic | BindingFlags.Instance);
            var socket = field.GetValue(_agent.SocketManager);
            field.SetValue(_agent.SocketManager, null);
            return (System.Net.WebSockets.ClientWebSocket)socket;
        }

        public bool PlayWithTarget()
        {
            var player = _battle.BattlePlayer;
            var card = player.HandCardList.FirstOrDefault(c => c.Cost <= player.Pp && c.Skills.Any(s => s.SelectCount > 0));
            var target = _battle.BattleEnemy.InPlayCards.FirstOrDefault();
            if (card == null || target == null)
                return false;
            EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect, _battle, target);
            _battle.VfxMgr.RegisterSequentialVfx(_battle.OperateMgr.PlayCard(card, true, new List<Wizard.Battle.Card.BattleCardBase> { target }));
            return true;
        }

        public int PlayerLife { get { return _battle.BattlePlayer.Class.Life; } }
        public int EnemyLife { get { return _battle.BattleEnemy.Class.Life; } }
        public string EnemyLifeLabel { get { return _battle.BattleEnemy.Class.BattleCardView.GameObject.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "LifeLabel").text; } }
        public int PlayerPp { get { return _battle.BattlePlayer.Pp; } }
        public string DeckCounts { get { return _battle.BattlePlayer.DeckCardList.Count + "/" + _battle.BattleEnemy.DeckCardList.Count; } }

        /// <summary>A side's leader life and board (each follower's card id and life), as this client has it.</summary>
        public string PlayerBoard { get { return Board(_battle.BattlePlayer); } }
        public string EnemyBoard { get { return Board(_battle.BattleEnemy); } }

        private static string Board(Wizard.Battle.Player.BattlePlayerBase side)
        {
            return side.Class.Life + "|" + string.Join(",", side.InPlayCards.Select(c => c.CardId + ":" + c.Life).OrderBy(t => t));
        }

        /// <summary>
        /// Each follower that can attacks (one of 0 attack, which the rules let attack, is left out: it would hit nothing), as the attack touch does: the enemy leader short of
        /// felling it (the battle goes on to its retire; fell: or felling it), else (or first, followersFirst) an enemy
        /// follower it may attack (a guard first); the number of attacks.
        /// </summary>
        public int Attack(bool followersFirst = false, bool fell = false)
        {
            int attacks = 0;
            var leader = _battle.BattleEnemy.Class;
            foreach (var card in _battle.BattlePlayer.InPlayCards.Where(c => c.CanAttack() && c.Atk > 0).ToList())
            {
                var follower = _battle.BattleEnemy.InPlayCards.FirstOrDefault(c => card.CanAttackTo(c));
                var target = followersFirst && follower != null ? follower : card.CanAttackTo(leader) && (fell || leader.Life > card.Atk) ? leader : follower;
                var vfx = target != null ? _battle.OperateMgr.Attack(card, target, true) : null;
                if (vfx == null || vfx is Wizard.Battle.View.Vfx.NullVfx)
                    continue;
                _battle.VfxMgr.RegisterSequentialVfx(vfx);
                attacks++;
            }
            return attacks;
        }

        /// <summary>The battle menu's button, then the retire its confirmation asks for.</summary>
        public void RetireFromMenu()
        {
            _battle.MenuButtonObject.SendMessage("OnClick");
            _battle.BattleUIContainer.ButtonControl.RetireConfirm();
        }

        public string BattleResult { get { return BattleManagerBase.GetIns().BattleResult.ToString(); } }

        /// <summary>The finish went to the game server and its answer came (the result screen's next step waits for it).</summary>
        public bool IsFinishReported { get { return (Wizard.Data.FreeMatchFinish.data != null && Wizard.Data.FreeMatchFinish.data.IsProcessed) || (Wizard.Data.RoomMatchFinish.data != null && Wizard.Data.RoomMatchFinish.data.IsProcessed); } }

        //! The room screen is up, its set-up (the room's connection) done.
        public bool IsInRoom { get { return UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Room) && Wizard.RoomMatch.RoomBase.GetInstance() != null && Wizard.RoomMatch.RoomBase.GetInstance().IsInitializeDone; } }

        //! The room screen's panel: 0 until its set-up has finished.
        public float RoomPanelAlpha { get { return UnityEngine.Object.FindObjectOfType<Wizard.RoomMatch.RoomSingleDeckUIBase>().RoomBasePanel.alpha; } }

        //! The role labels of the room screen's seats, the player's seat first.
        public string SeatRoles { get { return string.Join(" ", UnityEngine.Object.FindObjectsOfType<Wizard.RoomMatch.RoomPlayerDisplayBase>().OrderBy(d => d.IsEnemy)
            .Select(d => d.GetComponentsInChildren<UILabel>(true).First(l => l.name == "_ownerOrGuestLabel").text)); } }

        public bool IsArenaFinishReported { get { return Wizard.Data.ArenaBattleFinish != null && Wizard.Data.ArenaBattleFinish.data.IsProcessed; } }

        public void EndTurn()
        {
            _battle.VfxMgr.RegisterSequentialVfx(_battle.OperateMgr.PlayerTurnEnd());
        }
    }
}
