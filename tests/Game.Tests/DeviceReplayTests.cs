using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Cute;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A battle replayed from the device's record (NewReplayBattleMgr): its values and first hand as in the battle, a
    /// pause in the mulligan ending with it, and the move-turn button's list moving the replay to a recorded turn. Two
    /// clients of the program in one process (each in its own load context, as in OnlineTests) play the battle on the
    /// server stand-in.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class DeviceReplayTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "device-replay-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<dynamic> _clients = new List<dynamic>();

        public DeviceReplayTests()
        {
            int port = GameServer.Server.FreePort();
            _server.Realtime = new GameServer.RealtimeServer();
            _server.Realtime.UseUsersOf(_server);
            _server.Realtime.Start(port + 1);
            _server.Start(port);
            _server.NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
            _server.Realtime.Stop();
            try { Directory.Delete(_dataDir, true); } catch (IOException) { }
        }

        private sealed class ClientContext : AssemblyLoadContext
        {
            private static readonly string[] Own = { "Game", "Stubs", "Game.Tests", "LitJson", "MessagePack" };

            public ClientContext(string name) : base(name) { }

            protected override Assembly Load(AssemblyName name)
            {
                return Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
            }
        }

        private dynamic NewClient(string name)
        {
            string resources = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(resources, "src", "Resources", "Master")))
                resources = Path.GetDirectoryName(resources);
            var type = new ClientContext(name).LoadFromAssemblyPath(typeof(OnlineClient).Assembly.Location).GetType(typeof(OnlineClient).FullName);
            dynamic client = Activator.CreateInstance(type, Path.Combine(_dataDir, name), Path.Combine(resources, "src", "Resources"), false);
            _clients.Add(client);
            return client;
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

        /// <summary>Two new clients on decks of the given class and cards (by position), matched, both in the mulligan.</summary>
        private (dynamic, dynamic) InTheMulligan(int classId, Func<int, int> card)
        {
            dynamic a = NewClient("a"), b = NewClient("b");
            a.Login();
            b.Login();
            StepUntil(() => a.IsLoggedIn && b.IsLoggedIn);
            foreach (var c in new[] { a, b })
                _server.GetUser((int)c.ViewerId).Decks[1] = new System.Text.Json.Nodes.JsonObject { ["deck_no"] = 1, ["class_id"] = classId, ["sleeve_id"] = 0,
                    ["card_id_array"] = new System.Text.Json.Nodes.JsonArray(Enumerable.Range(0, 40).Select(i => (System.Text.Json.Nodes.JsonNode)card(i)).ToArray()) };
            a.StartMatching(1, classId);
            StepUntil(() => a.MatchingState == 3003);
            b.StartMatching(1, classId);
            StepUntil(() => a.IsBattleStarted && b.IsBattleStarted);
            StepUntil(() => a.IsInMulligan && b.IsInMulligan);
            return (a, b);
        }

        /// <summary>
        /// Both on decks of Goblins (1/2 for 1; or of the class and card given) play one and attack the leader with the others each turn; the first
        /// retires in its fourth turn (or after the turns given). Its replay list's row is pressed: the device's record plays. The battle as
        /// the first saw it at the start of each of its turns (both sides, its own first).
        /// </summary>
        private (dynamic, List<string>) ABattleReplayedFromTheDevice(int turns = 6, int classId = 1, int card = 100011010)
        {
            var (a, b) = InTheMulligan(classId, i => card);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            var turnStarts = new List<string>();
            for (int turn = 0; turn < turns; turn++)
            {
                dynamic side = turn % 2 == 0 ? first : second, other = turn % 2 == 0 ? second : first;
                StepUntil(() => side.IsPlayerTurn && side.PlayerPp == turn / 2 + 1);
                if (turn % 2 == 0)
                    turnStarts.Add((string)first.Sides);
                side.Attack();
                side.PlayFirstPlayableCard(true);
                StepUntil(() => side.PlayerBoard == other.EnemyBoard && side.EnemyBoard == other.PlayerBoard);
                side.EndTurn();
            }
            StepUntil(() => first.IsPlayerTurn);
            first.RetireFromMenu();
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);
            first.OpenReplayList();
            StepUntil(() => first.ReplayRowCount == 1);
            first.PressReplay();
            StepUntil(() => first.ReplayDealt);
            return (first, turnStarts);
        }

        /// <summary>
        /// Paused in the deal (BtnStopReplay) and stepped (BtnReplayForward) through the mulligan, the replay plays
        /// on once the mulligan's end has taken Stop and Forward away (NewReplayMulliganPhase) and reaches its end.
        /// </summary>
        [Fact]
        public void APauseInTheMulliganEndsWithItAndTheReplayReachesItsEnd()
        {
            var (first, _) = ABattleReplayedFromTheDevice();
            first.Click("BtnStopReplay");
            int frames = 0;
            StepUntil(() =>
            {
                if (++frames % 100 == 0 && first.Has("BtnReplayForward"))
                    first.Click("BtnReplayForward");
                return first.ReplayLeft;
            });
            Assert.Equal("LOSE", (string)first.ReplayResult);
            // The replay's end lets its network agent go, as its retire does.
            Assert.False(first.Has("_TurnBaseManager"));
            Assert.Empty(first.Exceptions);
        }

        /// <summary>
        /// On decks of Volleys (3 to the enemy leader, played from the second turn on), after the mulligan the move-turn
        /// button opens the list of the recorded turns; its fifth (the first's third turn) moves the replay there: the
        /// boards, hands, life and PP of the battle at that turn's start, its cemetery count till the turn's Volley has
        /// left the hand, then on to the replay's end.
        /// </summary>
        [Fact]
        public void TheMoveTurnListMovesTheReplayToTheChosenTurnAndItPlaysOnToItsEnd()
        {
            var (first, turnStarts) = ABattleReplayedFromTheDevice(6, 2, 100211050);
            StepUntil(() => first.Has("BtnMoveTurn"));
            first.Click("BtnMoveTurn");
            first.Click("ReplayMoveTurnItem/Button", 5);
            StepUntil(() => first.ReplayMovedToTurn);
            Assert.Equal(turnStarts[2], (string)first.Sides);
            // The player's cemetery count stays the battle's at that turn's start (its second turn's Volley) until the
            // turn's Volley has left the hand; it counts it after.
            int most = 0;
            StepUntil(() =>
            {
                int shown = first.Shown("HandDeck");
                most = Math.Max(most, shown);
                Assert.True(shown < most || (string)first.PlayerGraveLabel == "1", "the cemetery counts a card in hand: " + (string)first.PlayerGraveLabel);
                return shown < most;
            });
            StepUntil(() => first.PlayerGraveLabel == "2");
            StepUntil(() => first.ReplayLeft);
            Assert.Equal("LOSE", (string)first.ReplayResult);
            Assert.Empty(first.Exceptions);
        }

        /// <summary>
        /// The move-turn list of a replay of more turns than its view shows opens at the turn being played
        /// (ReplayMoveTurnWindow.AdjustScrollPosition: the window's scroll bar moves the turn panel's view).
        /// </summary>
        [Fact]
        public void TheMoveTurnListOpensAtTheTurnBeingPlayed()
        {
            var (first, _) = ABattleReplayedFromTheDevice(8);
            StepUntil(() => first.ReplayPlayedTurns >= 5 && first.Has("BtnMoveTurn"));
            first.Click("BtnMoveTurn");
            Assert.True(first.PlayedTurnInMoveTurnList);
            Assert.Empty(first.Exceptions);
        }

        /// <summary>The replay's zone (0 HandDeck, 1 FieldCard, 2 EHandDeck, 3 EFieldCard) as shown: its cards' names, or their attack/life labels.</summary>
        /// <summary>
        /// The replay's quit (the battle menu's retire, Battle_0471, and its button1) leaves to the replay list with no
        /// dialog left over it; a quit dialog open as the replay reaches its recorded retire closes with the battle (its result, TitleLose, then leads back).
        /// </summary>
        [Fact]
        public void TheReplaysQuitLeavesToTheReplayListWithNoDialogLeft()
        {
            var (first, _) = ABattleReplayedFromTheDevice();
            first.Click("m_MenuButtonObject");
            StepUntil(() => first.Has("_retireButton"));
            first.Click("_retireButton");
            Assert.Equal("Battle_0471", (string)first.Label("DialogPrefab(Clone)/_textLabel"));
            first.Click("DialogPrefab(Clone)/button1");
            StepUntil(() => first.Has("ReplayButton"));
            Assert.Equal("OtherTop_0033", (string)first.Label("DialogPrefab(Clone)/_titleLabel"));
            Assert.False(first.Has("DialogPrefab(Clone)", 2));
            first.PressReplay();
            StepUntil(() => first.ReplayDealt);
            first.Click("m_MenuButtonObject");
            StepUntil(() => first.Has("_retireButton"));
            first.Click("_retireButton");
            StepUntil(() => first.Has("TitleLose"));
            Assert.False(first.Has("DialogPrefab(Clone)"));
            StepUntil(() => first.Has("ReplayButton"));
            Assert.False(first.Has("DialogPrefab(Clone)", 2));
            Assert.Empty(first.Exceptions);
        }

        private static string[] Zone(object client, int zone, bool labels = false, bool inZoneOrder = false)
        {
            dynamic c = client;
            if (!new[] { "HandDeck", "FieldCard", "EHandDeck", "EFieldCard" }.All(z => (bool)c.Has(z)))
                return null;
            var names = ((string)c.Screen(false, inZoneOrder)).Split(" | ")[zone].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string path = new[] { "HandDeck/Card_P_", "FieldCard/Card_P_", "EHandDeck/Card_E_", "EFieldCard/Card_E_" }[zone];
            Func<string, string> label = p => (bool)c.Has(p) ? (string)c.Label(p) : "?";
            return labels ? names.Select(n => label(path + n.Substring(5) + "/AtkLabelTemp") + "/" + label(path + n.Substring(5) + "/LifeLabelTemp")).ToArray() : names;
        }

        /// <summary>
        /// The replay's first hands, dealt from the record after its own first draw went back to the decks, show each
        /// follower's attack and life (Goblins: 1/2) in both hands, as the battle's first hands did.
        /// </summary>
        [Fact]
        public void TheReplaysDealtFirstHandsShowTheirFollowersAttackAndLife()
        {
            var (first, _) = ABattleReplayedFromTheDevice();
            StepUntil(() => first.Has("BtnMoveTurn"));
            object shown = first;
            Assert.All(Zone(shown, 0, true).Concat(Zone(shown, 2, true)), labels => Assert.Equal("1/2", labels));
            Assert.Empty(first.Exceptions);
        }

        /// <summary>
        /// The replay's hand shows each Goblin's cost (1) from the moment it enters, dealt or drawn, to the replay's end, as
        /// the battle's did (the record's card entries carry their costs).
        /// </summary>
        [Fact]
        public void TheReplaysHandShowsItsCardsCostsFromTheirEntryToItsEnd()
        {
            var (first, _) = ABattleReplayedFromTheDevice();
            object shown = first;
            var costs = new HashSet<string>();
            StepUntil(() =>
            {
                if (!(bool)first.ReplayLeft && Zone(shown, 0) is string[] hand)
                    costs.UnionWith(hand.Select(n => (string)first.Label("HandDeck/Card_P_" + n.Substring(5) + "/NormalCostLabelTemp")));
                return first.ReplayLeft;
            });
            Assert.Equal(new[] { "1" }, costs);
            Assert.Empty(first.Exceptions);
        }

        /// <summary>
        /// Both on decks of Shield Bearers (2/4, damage to it reduced by 1) play one in their third turns; the first's attacks
        /// the second's (each takes 1: 2/3), then the first retires. Its replay from the device's record first shows in its
        /// hand the battle's first hand (not the replay's own draw) joining the turn-1 draw, and ends with both Shield Bearers
        /// at 2/3, as in the battle.
        /// </summary>
        [Fact]
        public void ShieldBearersDamageCutAndTheFirstHandReplayFromTheDevicesRecordAsInTheBattle()
        {
            var (a, b) = InTheMulligan(2, i => 100211100);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            var firstHand = ((string)first.MulliganHand(true)).Split(',').Select(t => "Card_100211100_" + t.Split(':')[0]).ToList();
            foreach (var side in new[] { first, second, first, second, first, second })
            {
                StepUntil(() => side.IsPlayerTurn);
                side.PlayFirstPlayableCard();
                side.EndTurn();
            }
            StepUntil(() => first.IsPlayerTurn && ((List<int>)first.EnemyInPlayIds).Count == 1);
            Assert.Equal(1, (int)first.Attack(true));
            StepUntil(() => (string)second.PlayerBoard == "20|100211100:3" && (string)first.PlayerBoard == "20|100211100:3");
            first.RetireFromMenu();
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);

            first.OpenReplayList();
            StepUntil(() => first.ReplayRowCount >= 1);
            first.PressReplay();
            string[] hand = null, boards = null;
            object replaying = first;
            StepUntil(() =>
            {
                if (!(bool)first.ReplayLeft && Zone(replaying, 0) is string[] shown)
                {
                    hand ??= shown.Length > 1 ? shown : null;
                    boards = Zone(replaying, 1, true).Concat(Zone(replaying, 3, true)).ToArray();
                }
                return first.ReplayLeft;
            });
            Assert.Superset(firstHand.ToHashSet(), hand.ToHashSet());
            Assert.Equal(new[] { "2/3", "2/3" }, boards);
            Assert.Empty(first.Exceptions);
        }

        /// <summary>
        /// Both on decks of Shield Bearers and Sweeping Strikes (2 damage to each enemy follower, cut to 1 on a Shield Bearer)
        /// play what their play points allow and attack never, until a Sweeping Strike has hit two Shield Bearers at once;
        /// the first retires in its next turn. Its replay from the device's record ends with the boards' labels as the
        /// battle's (each Shield Bearer the spell hit with its damage, not only the last).
        /// </summary>
        [Fact]
        public void ASpellsDamageOnAShieldBearerReplaysFromTheDevicesRecordAsInTheBattle()
        {
            var (a, b) = InTheMulligan(2, i => i % 2 == 0 ? 100211100 : 100211060);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            Func<bool> hit = () => new[] { (string)first.PlayerBoard, (string)first.EnemyBoard }.Any(b => b.Split('|', ',').Count(f => f.StartsWith("100211100:") && f != "100211100:4") >= 2);
            for (int turn = 0; turn % 2 == 1 || !hit(); turn++)
            {
                dynamic side = turn % 2 == 0 ? first : second, other = turn % 2 == 0 ? second : first;
                StepUntil(() => side.IsPlayerTurn);
                for (int pp = side.PlayerPp; !hit() && side.PlayFirstPlayableCard(true) != 0 && side.PlayerPp < pp; pp = side.PlayerPp)
                    StepUntil(() => side.PlayerBoard == other.EnemyBoard && side.EnemyBoard == other.PlayerBoard);
                StepUntil(() => side.PlayerBoard == other.EnemyBoard && side.EnemyBoard == other.PlayerBoard);
                side.EndTurn();
            }
            StepUntil(() => first.IsPlayerTurn);
            object shown = first;
            string[] battle = Zone(shown, 1, true).Concat(Zone(shown, 3, true)).ToArray();
            first.RetireFromMenu();
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);

            first.OpenReplayList();
            StepUntil(() => first.ReplayRowCount >= 1);
            first.PressReplay();
            string[] boards = null;
            StepUntil(() =>
            {
                if (!(bool)first.ReplayLeft && Zone(shown, 0) != null)
                    boards = Zone(shown, 1, true).Concat(Zone(shown, 3, true)).ToArray();
                return first.ReplayLeft;
            });
            Assert.Equal(battle, boards);
            Assert.Empty(first.Exceptions);
        }

        /// <summary>
        /// Both on decks of Rallying Elves (2/2, fanfare: the other followers +1/+1) play one each turn from their third and
        /// attack never, until an Elf has buffed another; then the first's followers attack the second's, and it retires. Its
        /// replay from the device's record ends with the boards' labels as the battle's (the buffs recorded, Skill_powerup);
        /// the second's Elves (played from its first hand, whose names its mulligan's end hid) show their names in play, as in the battle.
        /// </summary>
        [Fact]
        public void ARallyingElfsBuffReplaysFromTheDevicesRecordAsInTheBattle()
        {
            var (a, b) = InTheMulligan(1, i => 100111020);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            Func<bool> hit = () => ((string)first.PlayerBoard + "," + (string)first.EnemyBoard).Contains("100111020:3");
            for (int turn = 0; turn % 2 == 1 || !hit(); turn++)
            {
                dynamic side = turn % 2 == 0 ? first : second, other = turn % 2 == 0 ? second : first;
                StepUntil(() => side.IsPlayerTurn);
                if (!hit())
                    side.PlayFirstPlayableCard();
                StepUntil(() => side.PlayerBoard == other.EnemyBoard && side.EnemyBoard == other.PlayerBoard);
                side.EndTurn();
            }
            StepUntil(() => first.IsPlayerTurn);
            first.Attack(true);
            StepUntil(() => first.PlayerBoard == second.EnemyBoard && first.EnemyBoard == second.PlayerBoard);
            object shown = first;
            string[] battle = Zone(shown, 1, true).Concat(Zone(shown, 3, true)).ToArray();
            first.RetireFromMenu();
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);

            first.OpenReplayList();
            StepUntil(() => first.ReplayRowCount >= 1);
            first.PressReplay();
            string[] boards = null;
            var names = new HashSet<string>();
            StepUntil(() =>
            {
                if (!(bool)first.ReplayLeft && Zone(shown, 0) != null)
                {
                    boards = Zone(shown, 1, true).Concat(Zone(shown, 3, true)).ToArray();
                    names.UnionWith(Zone(shown, 3).Select(n => "EFieldCard/Card_E_" + n.Substring(5) + "/NormalNameLabelTemp").Select(p => (bool)first.Shows(p) ? (string)first.Label(p) : "(off)"));
                }
                return first.ReplayLeft;
            });
            Assert.Equal(battle, boards);
            Assert.Equal(new[] { "Rallying Elf" }, names);
            Assert.Empty(first.Exceptions);
        }

        /// <summary>
        /// Both on decks of Call to Arms (two 1/1 Soldier tokens) play one each turn from their second; the first evolves
        /// its token (3/3) in its fifth turn and retires. Each side's replay from its device's record plays the evolve
        /// through to its end, its boards' labels at the end as the battle's.
        /// </summary>
        [Fact]
        public void ADeviceReplayOfABattleWhoseTokenIsEvolvedPlaysToItsEnd()
        {
            var (a, b) = InTheMulligan(2, i => 100211080);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            for (int turn = 0; turn < 8; turn++)
            {
                dynamic side = turn % 2 == 0 ? first : second, other = turn % 2 == 0 ? second : first;
                StepUntil(() => side.IsPlayerTurn);
                side.PlayFirstPlayableCard(true);
                StepUntil(() => side.PlayerBoard == other.EnemyBoard && side.EnemyBoard == other.PlayerBoard);
                side.EndTurn();
            }
            StepUntil(() => first.IsPlayerTurn);
            Assert.Equal(900011010, (int)first.Evolve());
            object shownA = first, shownB = second;
            StepUntil(() => Zone(shownA, 1, true).Contains("3/3") && Zone(shownB, 3, true).Contains("3/3"));
            var battle = new[] { shownA, shownB }.Select(c => Zone(c, 1, true).Concat(Zone(c, 3, true)).ToArray()).ToList();
            first.RetireFromMenu();
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);

            var boards = new List<string[]> { null, null };
            foreach (var c in new[] { first, second })
            {
                c.OpenReplayList();
                StepUntil(() => c.ReplayRowCount >= 1);
                c.PressReplay();
            }
            StepUntil(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    object shown = i == 0 ? shownA : shownB;
                    if (!(bool)((dynamic)shown).ReplayLeft && Zone(shown, 0) != null)
                        boards[i] = Zone(shown, 1, true).Concat(Zone(shown, 3, true)).ToArray();
                }
                return (first.ReplayLeft && second.ReplayLeft) || first.Exceptions.Count + second.Exceptions.Count > 0;
            });
            Assert.Empty(first.Exceptions);
            Assert.Empty(second.Exceptions);
            Assert.Equal(battle, boards);
        }

        /// <summary>
        /// Both on decks of twelve Royal cards give back a card at the mulligan; the first retires in its first turn. Each
        /// side's replay from its device's record ends the mulligan as the battle did: the first's hand after its turn-1 draw
        /// in the battle's order (the card swapped in laid in the keep zone, the draw reaching the hand before the mulligan's
        /// cards), in the second's replay (EHandDeck) open, the swapped-in card too, with the labels the first's battle showed.
        /// With the devices' records gone (as after a takeover), each side's replay of the server's record, the second's whose
        /// mulligan came last too, lays both swapped-in cards in the keep zones: they hold three cards each as the first turn's
        /// draw shows in the hand.
        /// </summary>
        [Fact]
        public void TheFirstsHandAfterItsMulliganReplaysOnBothDevicesAsInTheBattle()
        {
            var (a, b) = InTheMulligan(2, i => 100211100 + i % 3 * 10);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            first.SubmitMulligan(1);
            second.SubmitMulligan(1);
            object shownA = first, shownB = second;
            Func<object, int, string> hand = (c, zone) => string.Join(" ", Zone(c, zone, false, true)) + " " + string.Join(" ", Zone(c, zone, true, true));
            StepUntil(() => first.IsPlayerTurn && Zone(shownA, 0)?.Length == 4 && Zone(shownB, 2)?.Length == 4);
            string battle = hand(shownA, 0);
            first.RetireFromMenu();
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);

            var replay = new string[2];
            foreach (var c in new[] { first, second })
            {
                c.OpenReplayList();
                StepUntil(() => c.ReplayRowCount >= 1);
                c.PressReplay();
            }
            StepUntil(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    object shown = i == 0 ? shownA : shownB;
                    if (!(bool)((dynamic)shown).ReplayLeft && Zone(shown, 0) != null)
                        replay[i] = hand(shown, i * 2);
                }
                return ((bool)first.ReplayLeft && (bool)second.ReplayLeft) || first.Exceptions.Count + second.Exceptions.Count > 0;
            });
            Assert.Empty(first.Exceptions);
            Assert.Empty(second.Exceptions);
            Assert.Equal(new[] { battle, battle }, replay);

            foreach (var c in new[] { first, second })
            {
                c.ForgetDeviceReplays();
                StepUntil(() => c.ReplayRowCount >= 1);
                c.PressReplay();
                string keeps = null;
                StepUntil(() =>
                {
                    if (keeps == null && c.Shown("PlayerKeepZone") > 0 && c.Shown("OpponentKeepZone") > 0 && c.Shown("HandDeck") + c.Shown("EHandDeck") > 0)
                        keeps = c.Shown("PlayerKeepZone") + " " + c.Shown("OpponentKeepZone");
                    return (bool)c.ReplayLeft || c.Exceptions.Count > 0;
                });
                Assert.Empty(c.Exceptions);
                Assert.Equal("3 3", keeps);
            }
        }
    }
}
