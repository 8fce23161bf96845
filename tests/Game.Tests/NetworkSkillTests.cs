using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.Card;
using Wizard.Battle.Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The network kinds of the skills (NetworkSkill_*) in a network battle, and the random array
    /// skill's own rule.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class NetworkSkillTests : IDisposable
    {
        private const int FORTUNE_SEER = 100111130;
        private const int GOBLIN = 100011010;
        private static readonly string ResourcesDir;
        private static readonly Dictionary<int, CardBasePrm> Cards;
        private readonly string _resourcesRoot = Resources.ResourcesRoot;

        static NetworkSkillTests()
        {
            var dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            Assert.NotNull(dir);
            ResourcesDir = Path.Combine(dir, "src", "Resources");
            Cards = CardBasePrm.ParseMaster(File.ReadAllText(Path.Combine(ResourcesDir, "Master", "battle_card_master.txt")));
        }

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            Resources.ResourcesRoot = _resourcesRoot;
        }

        private static BattleCardBase GiveToHand(BattlePlayerBase player, int cardId)
        {
            var card = player.CreateNextIndexCard(Cards[cardId]);
            player.MoveToHand(card);
            return card;
        }

        [Fact]
        public void InANetworkBattleTheOpponentsRandomArrayTakesTheIndexesItsReceivedCardsName()
        {
            // The battle as the program builds it for a match (GameMgr.CreateBattleMgr); the
            // opponent goes first.
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = ResourcesDir;
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            GameMgr.GetIns().IsNetworkBattle = true;
            GameMgr.GetIns().CreateBattleMgr();
            var battle = Assert.IsAssignableFrom<NetworkBattleManagerBase>(BattleManagerBase.GetIns());
            var filler = Enumerable.Repeat(Cards[GOBLIN], 20).ToList();
            battle.SetupBattle(CardBasePrm.ClanType.FOREST, filler, CardBasePrm.ClanType.FOREST, filler, false);
            battle.StartBattle();
            var enemy = battle.BattleEnemy;
            var seer = GiveToHand(enemy, FORTUNE_SEER);
            var kept = GiveToHand(enemy, GOBLIN);
            var skill = Assert.IsType<NetworkSkill_random_array>(seer.Skills.Single());

            // Earlier a random array of five was attached to the kept card and drawn in the open;
            // the battle numbered it when attaching.
            var attach = new SkillCreator(kept, enemy, battle.BattlePlayer, null)
                .Create(new CardBasePrm.SkillData("attach_skill", "when_play", "none", "character=me&target=hand", "skill=(skill:random_array)(timing:none)(target:self)(option:count=5)"));
            attach.Start(new SkillBase.CallParameter(new[] { kept }, battle.SkillProcessor));
            var attached = kept.Skills.OfType<Skill_random_array>().Single();
            var fixedIndexes = attached.PreprocessList.OfType<SkillPreprocessRandomArrayIndex>().Single().RandomIndexes;
            Assert.Equal(5, fixedIndexes.Length);
            Assert.Contains(attached, battle.PublishedSkillList);

            // The opponent plays the seer; its message names the kept card with that number.
            var message = new Dictionary<string, object>
            {
                { NetworkBattleSender.KEY_OPERATION, NetworkBattleSender.OPERATION_PLAY },
                { NetworkBattleSender.KEY_CARD_INDEX, seer.Index },
                { NetworkBattleReceiver.KEY_CARD_LIST, new List<object> { new Dictionary<string, object> { { "cardId", GOBLIN }, { "idx", kept.Index }, { "attachTarget", attached.PublishedActiveSkillCount.ToString() } } } },
            };
            Assert.True(battle.GetNetworkBattleReceiver().ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.PlayActions, false, message));

            // The kept card takes the five indexes fixed before; the other hand cards draw three.
            Assert.Equal(fixedIndexes, skill.SelectedIndex[kept]);
            var others = enemy.HandCardList.Where(c => c != kept).ToList();
            Assert.NotEmpty(others);
            Assert.All(others, c => Assert.Equal(new[] { 0, 1, 2 }, skill.SelectedIndex[c].OrderBy(i => i)));
        }

        /// <summary>
        /// A network battle with the replay's recorder: `play` runs in it, the opponent retires, the recorder
        /// writes the replay's files under the matched battle's id, and the replay's reader reads the recorded
        /// steps back, as the replay player hands it each step of the file.
        /// </summary>
        private static List<NetworkBattleReceiver.ReplayReceiveData> RecordAndReadBack(CardBasePrm.ClanType playerClan, Action<NetworkBattleManagerBase> play)
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = ResourcesDir;
            string oldRoot = Application.DataRoot;
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "replay-" + Guid.NewGuid().ToString("N"));
            try
            {
                var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
                Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
                // A battle resumed before (the recovery params the title's resume took) was left as its
                // end leaves it (BattleControl.BattleEnd): the battle after it is recorded under its own id.
                Wizard.Data.BattleRecoveryInfo = new Wizard.BattleRecoveryInfo(LitJson.JsonMapper.ToObject("{\"battle_id\":100001}"));
                GameMgr.GetIns().DestroyBattleManagements();
                GameMgr.GetIns().IsNetworkBattle = true;
                GameMgr.GetIns().CreateBattleMgr();
                var battle = Assert.IsAssignableFrom<NetworkBattleManagerBase>(BattleManagerBase.GetIns());
                var filler = Enumerable.Repeat(Cards[GOBLIN], 20).ToList();
                battle.SetupBattle(playerClan, filler, CardBasePrm.ClanType.FOREST, filler, false);
                // The battle scene's sub UI holds the card detail the recorder reads (SBattleLoad).
                battle.DetailMgr = new GameObject("BattleSubUI").AddComponent<DetailMgr>();
                battle.SetupReplayBattleInfoFilter();
                play(battle);
                Wizard.Data.DoMatchingDetail.data = new DoMatchingDetail { battleId = "123" };
                battle.ReceiveRetire(true);
                var groups = NewReplayBattleMgr.ReadJson(Wizard.Battle.Replay.NetworkBattleReplayOperationRecorder.RecordDirectoryPath + "123/replay_network.json");
                Assert.NotNull(groups);
                return Enumerable.Range(0, groups.Count).SelectMany(g => Enumerable.Range(0, groups[g].Count).Select(o => groups[g][o])).Select(operation => NetworkBattleReceiver.CreateReplayReceiveData(
                    operation.Keys.ToDictionary(k => k, k => operation[k].IsArray ? (object)Enumerable.Range(0, operation[k].Count).Select(n => (object)operation[k][n]).ToList() : operation[k]))).ToList();
            }
            finally
            {
                Wizard.Data.DoMatchingDetail.data = null;
                Wizard.Data.BattleRecoveryInfo = null;
                try { Directory.Delete(Application.DataRoot, true); } catch (IOException) { }
                Application.DataRoot = oldRoot;
            }
        }

        /// <summary>
        /// Both sides' mulligans and a follower the opponent's relayed attack kills are recorded for the
        /// replay (the attack with no KeyNotFoundException) and read back: the deal with both first hands,
        /// each side's hand after its mulligan (the opponent's as the node named it), the attack with the
        /// destroyed cards.
        /// </summary>
        [Fact]
        public void TheMulligansAndAFollowerKilledInARelayedAttackAreRecordedForTheReplayAndReadBack()
        {
            List<List<int>> dealt = null;
            List<int> kept = null, ownAfter = null;
            BattleCardBase rider = null, fighter = null;
            var steps = RecordAndReadBack(CardBasePrm.ClanType.FOREST, battle =>
            {
                // The player gives back a card of its first hand; the node names the opponent's hand after its mulligan.
                var own = new Wizard.Battle.Mulligan.PlayerMulliganCtrl(battle.BattlePlayer, null, null);
                var oppo = new Wizard.Battle.Mulligan.OpponentMulliganCtrl(battle.BattleEnemy, null, true);
                own.StartMulliganVfx(battle.SkillProcessor);
                oppo.StartMulliganVfx(battle.SkillProcessor);
                dealt = new Wizard.Battle.Mulligan.MulliganCtrlBase[] { own, oppo }.Select(m => m.FirstDrawList.Select(c => c.Index).ToList()).ToList();
                own.SubmitMulliganVfx(own.FirstDrawList.Take(1).ToList());
                kept = new[] { dealt[1][0] }.Concat(battle.BattleEnemy.DeckCardList.Take(2).Select(c => c.Index)).ToList();
                oppo.SetMulliganAfterCardIndexList(kept);
                oppo.SubmitMulliganVfx(new List<BattleCardBase>());
                ownAfter = battle.BattlePlayer.HandCardList.Select(c => c.Index).ToList();
                battle.StartBattle();
                Func<BattlePlayerBase, int, BattleCardBase> putInPlay = (side, id) =>
                {
                    var c = side.CreateNextIndexCard(Cards[id]);
                    side.Summon(new[] { c }, battle.SkillProcessor, false);
                    battle.SkillProcessor.Run();
                    return c;
                };
                rider = putInPlay(battle.BattleEnemy, 100011040);
                fighter = putInPlay(battle.BattlePlayer, 100011020);

                // The opponent's storm rider (3/1) attacks the fighter (2/2): both die.
                var message = new Dictionary<string, object>
                {
                    { NetworkBattleSender.KEY_OPERATION, NetworkBattleSender.OPERATION_ATTACK },
                    { NetworkBattleSender.KEY_CARD_INDEX, rider.Index },
                    { NetworkBattleSender.KEY_TARGET_INDEX, -fighter.Index - 1 },
                };
                Assert.True(battle.GetNetworkBattleReceiver().ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.PlayActions, false, message));
                Assert.True(fighter.IsDead && rider.IsDead);
            });
            var deal = steps.Single(d => d.Operation == NetworkBattleReceiver.ReplayOperationType.MulliganStart);
            Assert.Equal(dealt, new List<List<int>> { deal.selfIdxList, deal.oppoIdxList });
            var ends = steps.Where(d => d.Operation == NetworkBattleReceiver.ReplayOperationType.MulliganEnd).ToList();
            Assert.Equal(ownAfter, ends.Single(d => d.isSelf).selfIdxList);
            Assert.Equal(kept, ends.Single(d => !d.isSelf).oppoIdxList);
            var attack = steps.Single(d => d.Operation == NetworkBattleReceiver.ReplayOperationType.Attack);
            Assert.Equal(new[] { fighter.GetName(), rider.GetName() }.OrderBy(n => n), attack.DestroyCardNameList.OrderBy(n => n));
        }

        /// <summary>
        /// A fanfare's debuff (the spy's -1/-1 on an enemy follower) fills the entry its skill opened
        /// for the replay, after the battle's numbered steps, and is read back as the replay's debuff
        /// step with its owner, target and amount; a spell's damage (Thorn Burst's 3 on it) is read back
        /// as the replay's damage step with its owner, target, damage and the follower it destroyed, and the
        /// status panels' snapshot with the opponent's cemetery count; a spell's destroy (Royal Decree) as its own step.
        /// </summary>
        [Fact]
        public void APowerDownAndASpellsDamageAreRecordedForTheReplayAndReadBackAsTheirSteps()
        {
            BattleCardBase goblin = null, spy = null, burst = null, decree = null, guard = null;
            var steps = RecordAndReadBack(CardBasePrm.ClanType.ROYAL, battle =>
            {
                battle.StartBattle();
                goblin = battle.BattleEnemy.CreateNextIndexCard(Cards[GOBLIN]);
                battle.BattleEnemy.Summon(new[] { goblin }, battle.SkillProcessor, false);
                battle.SkillProcessor.Run();
                spy = GiveToHand(battle.BattlePlayer, 100211030);
                var skill = Assert.IsType<NetworkSkill_power_down>(spy.Skills.Single());
                skill.Start(new SkillBase.CallParameter(new[] { goblin }, battle.SkillProcessor));
                battle.SkillProcessor.Run();
                Assert.Equal(0, goblin.Atk);
                burst = GiveToHand(battle.BattlePlayer, 100111040);
                battle.SkillProcessor.Register(burst.Skills.Single(), null, new List<BattleCardBase> { goblin });
                battle.SkillProcessor.Run();
                Assert.True(goblin.IsDead);
                // Royal Decree destroys another enemy follower.
                guard = battle.BattleEnemy.CreateNextIndexCard(Cards[100211010]);
                battle.BattleEnemy.Summon(new[] { guard }, battle.SkillProcessor, false);
                decree = GiveToHand(battle.BattlePlayer, 100211090);
                battle.SkillProcessor.Register(decree.Skills.Single(), null, new List<BattleCardBase> { guard });
                battle.SkillProcessor.Run();
            });
            var down = steps.Single(d => d.Operation == NetworkBattleReceiver.ReplayOperationType.GainPowerDown);
            Assert.Equal(spy.GetName(), down.OwnerCardName);
            Assert.Equal(new[] { goblin.GetName() }, down.CardNameList);
            Assert.Equal(-1, down.Attack);
            var damage = steps.Single(d => d.Operation == NetworkBattleReceiver.ReplayOperationType.Damage);
            Assert.Equal(burst.GetName(), damage.OwnerCardName);
            Assert.Equal(new[] { goblin.GetName() }, damage.CardNameList);
            Assert.Equal(new[] { 3 }, damage.DealDamageList);
            Assert.Equal(new[] { goblin.GetName() }, damage.DestroyCardNameList);
            // A skill's destroy is read back as its own step, with the follower it destroyed.
            var destroy = steps.Single(d => d.Operation == NetworkBattleReceiver.ReplayOperationType.DestroyOrBanish);
            Assert.Equal(decree.GetName(), destroy.OwnerCardName);
            Assert.Equal(new[] { guard.GetName() }, destroy.DestroyCardNameList);
            // The status panels' snapshot is read back: the goblin and the guard in the opponent's cemetery.
            var panel = steps.Last(d => d.Operation == NetworkBattleReceiver.ReplayOperationType.UpdateStatusPanel);
            Assert.Equal(2, NetworkBattleReceiver.GetInt(panel.EnemyStatusPanelInfo, NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_CemeteryCount, -1));
        }

        /// <summary>
        /// The seer's fanfare gives each other card of the hand the indexes 0 to 2 in a random
        /// order, logs each array for the replay, and a battle of the same seed draws the same
        /// orders (what both ends of a network battle rely on). A solo battle builds the plain kind.
        /// </summary>
        [Fact]
        public void TheRandomArrayGivesEachTargetAllItsIndexesInAnOrderTheBattleSeedFixes()
        {
            Func<List<int[]>> play = () =>
            {
                var mgr = new SingleBattleMgr(42);
                var filler = Enumerable.Repeat(Cards[GOBLIN], 20).ToList();
                mgr.SetupBattle(CardBasePrm.ClanType.FOREST, filler, CardBasePrm.ClanType.ROYAL, filler, true);
                mgr.StartBattle();
                var logs = new List<Wizard.Battle.Replay.NetworkBattleReplayOperationRecorder.RecordBattleLogParameter>();
                mgr.OperateMgr.OnCreateBattleLog += logs.Add;
                var seer = GiveToHand(mgr.BattlePlayer, FORTUNE_SEER);
                var skill = Assert.IsType<Skill_random_array>(seer.Skills.Single());
                mgr.OperateMgr.PlayCard(seer, true);
                var hand = mgr.BattlePlayer.HandCardList.ToList();
                Assert.NotEmpty(hand);
                Assert.Equal(hand, skill.SelectedIndex.Keys);
                var arrays = hand.Select(c => skill.SelectedIndex[c].ToArray()).ToList();
                Assert.All(arrays, a => Assert.Equal(new[] { 0, 1, 2 }, a.OrderBy(i => i)));
                Assert.Equal(arrays, logs.Where(l => l.Type == Wizard.Battle.UI.LogType.RandomArray).Select(l => l.RandomArray));
                mgr.DisposeBattleGameObj();
                return arrays;
            };
            Assert.Equal(play(), play());
        }
    }
}
