/*
 * Checks the battle rules of the card game by driving SingleBattleMgr directly, with no scene. The
 * static constructor loads the card and deck masters once from src/Resources/Master, found by
 * climbing up from the test binaries. Each test builds its own battle: NewBattle gives two
 * practice decks for a full game played by the AI, and NewRuleBattle gives a bare game with the
 * player's turn started. GiveToHand and PutInPlay then place the cards that a rule needs. A pair
 * of TurnEnd calls passes the opponent's turn, so the player's next turn starts with more PP and a
 * lower evolve wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wizard.Battle.Card;
using Wizard.Battle.Phase;
using Wizard.Battle.Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so each test's battle
    /// objects are torn down before the next test builds its own.
    /// </summary>
    public class BattleRulesTests : IDisposable
    {
        public void Dispose()
        {
            // When BattleManagerBase.GetIns() returns null, nothing is disposed.
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
        }

        /// <summary>
        /// Climbs one parent at a time from the test's base directory until it finds a folder
        /// holding src/Resources/Master. At the file system root, Path.GetDirectoryName returns
        /// null, which ends the loop, and the assertion then fails the type's initialization.
        /// </summary>
        private static string SrcDir()
        {
            var dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            Assert.NotNull(dir);
            return Path.Combine(dir, "src");
        }

        /// <summary>
        /// Card parameters keyed by card id, shared read-only by every test; the ids used below
        /// index into it.
        /// </summary>
        private static readonly Dictionary<int, CardBasePrm> Cards;

        /// <summary>
        /// Deck lists keyed by deck name, such as "practice_player_forest", each giving a clan and
        /// its cards.
        /// </summary>
        private static readonly Dictionary<string, CardBasePrm.DeckData> Decks;

        // The masters load from the game's resources, as the program loads them; the player's
        // data folder points at src/ for that.
        static BattleRulesTests()
        {
            // The previous DataRoot is kept so the finally block can restore it, even when loading
            // throws.
            var dataRoot = UnityEngine.Application.DataRoot;
            UnityEngine.Application.DataRoot = SrcDir();
            try
            {
                Cards = CardBasePrm.LoadMaster();
                // The deck master is resolved against the loaded cards, so it must load after
                // them.
                Decks = CardBasePrm.LoadDeckMaster(Cards);
            }
            finally
            {
                UnityEngine.Application.DataRoot = dataRoot;
            }
        }

        /// <summary>
        /// The seed is passed to SingleBattleMgr; with isFirst true the player goes first. The
        /// enemy AI is set up before SetupBattle so that the enemy side is played by it.
        /// </summary>
        private static SingleBattleMgr NewBattle(int seed, bool isFirst = true)
        {
            var mgr = new SingleBattleMgr(seed);
            mgr.SetupEnemyAI();
            var player = Decks["practice_player_forest"];
            var enemy = Decks["practice_enemy_royal"];
            mgr.SetupBattle(player.Clan, player.Cards, enemy.Clan, enemy.Cards, isFirst);
            return mgr;
        }

        /// <summary>
        /// A bare battle for rule tests: no cards drawn yet, the player's turn started, hands and
        /// boards filled by the test.
        /// </summary>
        private static SingleBattleMgr NewRuleBattle()
        {
            // Seed 1 is fixed, so the draws in every rule test are the same.
            var mgr = new SingleBattleMgr(1);
            // Twenty copies of card 100011010 are used as both decks, so any draw is a 1-cost
            // follower and never a card under test.
            var filler = Enumerable.Repeat(Cards[100011010], 20).ToList();
            mgr.SetupBattle(CardBasePrm.ClanType.FOREST, filler, CardBasePrm.ClanType.ROYAL, filler, true);
            // After StartBattle the player has 1 PP, as the first rule test asserts.
            mgr.StartBattle();
            return mgr;
        }

        private static BattleCardBase GiveToHand(BattlePlayerBase player, int cardId)
        {
            // CreateNextIndexCard gives the card the owner's next index, so each created card is
            // distinct even when ids repeat.
            var card = player.CreateNextIndexCard(Cards[cardId]);
            player.MoveToHand(card);
            return card;
        }

        private static BattleCardBase PutInPlay(BattleManagerBase mgr, BattlePlayerBase player, int cardId)
        {
            var card = player.CreateNextIndexCard(Cards[cardId]);
            // Summon queues what entering play triggers on the battle's skill processor, and Run
            // resolves it before the card is returned, so tests see fanfares already applied.
            player.Summon(new[] { card }, mgr.SkillProcessor);
            mgr.SkillProcessor.Run();
            return card;
        }

        private static void GivePp(BattlePlayerBase player, int turns)
        {
            for (int i = 0; i < turns; i++)
            {
                player.TurnStart(new SkillProcessor());
            }
        }

        [Fact]
        public void SoloBattleAgainstTheAiPlaysToAWinner()
        {
            // Seed 20261214 fixes the decks' shuffles and the AI's choices, so the outcome repeats
            // from run to run.
            var mgr = NewBattle(20261214);
            mgr.AutoDecidePlayerMulligan = true;
            // Auto play makes the AI play both sides, so the loop needs no input.
            mgr.SetAutoPlay(true);
            mgr.StartPhases();

            // Runs at most 5000 frames of 1/30 s each, about 167 s of game time, and stops as soon
            // as the result phase is reached.
            for (int frame = 0; frame < 5000 && !(mgr.GetCurrentPhase() is ResultPhase); frame++)
                mgr.Update(1f / 30f);

            Assert.IsType<ResultPhase>(mgr.GetCurrentPhase());
            Assert.True(mgr.IsBattleEnd);
            Assert.Contains(mgr.BattleResult, new[] { BattleManagerBase.BATTLE_RESULT_TYPE.WIN, BattleManagerBase.BATTLE_RESULT_TYPE.LOSE });
            // On a WIN the enemy is the loser; otherwise the player is.
            var loser = mgr.BattleResult == BattleManagerBase.BATTLE_RESULT_TYPE.WIN ? (BattlePlayerBase) mgr.BattleEnemy : mgr.BattlePlayer;
            // A loss must come from the leader's life reaching zero or below, or from decking out.
            Assert.True(loser.Class.Life <= 0 || loser.Lose == BattlePlayerBase.LoseReason.DeckOut);
            Assert.True(mgr.CurrentTurn > 4);
            // The cards' skills resolved through the skill classes during the battle.
            Assert.Contains(mgr.SkillProcessor.ActivatedSkills, s => s is Skill_guard || s is Skill_quick || s is Skill_killer);
            // Each Contains needs at least one activated skill from its group, not every listed
            // class.
            Assert.Contains(mgr.SkillProcessor.ActivatedSkills, s => s is Skill_damage || s is Skill_powerup || s is Skill_power_down);
            // Among them more of the skill classes.
            Assert.Contains(mgr.SkillProcessor.ActivatedSkills, s => s is Skill_rob_skill || s is Skill_damage_modifier || s is Skill_destroy || s is Skill_rush || s is Skill_sneak);
        }

        [Fact]
        public void PlayingACardCostsItsPlayPointsAndNeedsThem()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            // Turn one of NewRuleBattle gives exactly 1 PP.
            Assert.Equal(1, player.Pp);
            // Card 100011030 costs more than the 1 PP held, so CanPlay is false.
            var dragon = GiveToHand(player, 100011030);
            Assert.False(player.CanPlay(dragon));
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(dragon, true));
            // The refused play leaves the card in hand and, as the play count below shows, is not
            // counted.
            Assert.True(dragon.IsInHand);

            // The filler card costs 1, so playing it takes PP from 1 to 0.
            var goblin = GiveToHand(player, 100011010);
            mgr.OperateMgr.PlayCard(goblin, true);
            Assert.True(goblin.IsInplay);
            Assert.Equal(0, player.Pp);
            Assert.Equal(1, player.GetCurrentTurnPlayCount());
        }

        [Fact]
        public void FollowersFightAndTheDeadGoToTheCemetery()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            // Fighter 100011020 has 2 attack and 2 life; goblin 100011010 has 1 attack and 2 life.
            var fighter = PutInPlay(mgr, player, 100011020);
            var goblin = PutInPlay(mgr, enemy, 100011010);

            // A follower can't attack in the turn it came into play.
            Assert.False(fighter.CanAttack());
            // The two TurnEnd calls end this turn and the opponent's, so the fighter is no longer
            // new to play.
            mgr.TurnEnd();
            mgr.TurnEnd();

            mgr.OperateMgr.Attack(fighter, goblin, true);
            // Worked numbers: the fighter's 2 attack kills the goblin's 2 life, and the goblin's 1
            // attack leaves the fighter at 2 - 1 = 1.
            Assert.True(goblin.IsDead);
            Assert.Contains(goblin, enemy.CemeteryList);
            Assert.Equal(1, fighter.Life);
            // One attack per turn, so the fighter can't attack again until its owner's next turn.
            Assert.False(fighter.CanAttack());

            mgr.TurnEnd();
            mgr.TurnEnd();
            mgr.OperateMgr.Attack(fighter, enemy.Class, true);
            // The fighter's 2 attack takes the leader from 20 to 18.
            Assert.Equal(18, enemy.Class.Life);
        }

        [Fact]
        public void WardMustBeAttackedFirstAndStormHitsTheLeaderAtOnce()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var warden = PutInPlay(mgr, enemy, 100211010);
            var rider = PutInPlay(mgr, player, 100011040);

            Assert.True(warden.SkillApplyInformation.IsGuard);
            // The rider can attack in the same turn it was summoned, yet the guard on the board
            // still bars the leader.
            Assert.True(rider.CanAttack());
            Assert.False(rider.CanAttackTo(enemy.Class));
            Assert.True(rider.CanAttackTo(warden));

            mgr.OperateMgr.Attack(rider, warden, true);
            Assert.Equal(0, warden.Life);
            Assert.True(warden.IsDead);
        }

        [Fact]
        public void EvolvingNeedsTheTurnAndAnEvolvePointAndActivatesEvolveSkills()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var captain = PutInPlay(mgr, player, 100211020);
            var goblin = PutInPlay(mgr, enemy, 100011010);

            Assert.False(player.CanEvolve(captain));
            // Turn pairs are passed until the evolve wait is over; each pair is one more turn for
            // the player.
            while (player.EvolveWaitTurnCount > 0)
            {
                mgr.TurnEnd();
                mgr.TurnEnd();
            }
            int ep = player.Ep;
            // The queue's length before the evolve is the index of the first effect that the
            // evolve adds.
            int queued = mgr.VfxMgr.GetVfxList<Wizard.Battle.View.Vfx.VfxBase>().Count;
            mgr.OperateMgr.EvolutionCard(captain, true);
            // The evolve's effect is queued ahead of its skill's damage.
            Assert.IsType<Wizard.Battle.View.Vfx.DelaySetupVfx>(mgr.VfxMgr.GetVfxList<Wizard.Battle.View.Vfx.VfxBase>()[queued]);
            Assert.True(captain.IsEvolution);
            // The captain evolved reads 5/5.
            Assert.Equal(5, captain.Atk);
            Assert.Equal(5, captain.Life);
            // The evolve takes exactly one evolution point.
            Assert.Equal(ep - 1, player.Ep);
            // The evolve skill dealt 2 damage to the only enemy follower.
            Assert.True(goblin.IsDead);
            // A follower put in play after the evolve can't evolve in that same turn.
            Assert.False(player.CanEvolve(PutInPlay(mgr, player, 100011020)));
        }

        [Fact]
        public void TargetFilterPicksTheOwnersOtherFollowers()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var goblin = PutInPlay(mgr, player, 100011010);
            var enemyGoblin = PutInPlay(mgr, enemy, 100011010);
            // The card is only created, not in play, so the filter below is checked against the
            // board as it stands.
            var rallying = player.CreateNextIndexCard(Cards[100111020]);
            var skill = rallying.Skills.Single();

            Assert.IsType<SkillTargetInPlayOtherSelfFilter>(skill.ApplyingTargetFilter);
            var targets = skill.GetSelectableCards(new BattlePlayerPair(player, enemy), new SkillConditionCheckerOption()).ToList();
            // Only the player's own goblin is selectable: the enemy's goblin is excluded by the
            // owner rule, and the card itself is not in play.
            Assert.Equal(new[] { goblin }, targets);

            player.MoveToHand(rallying);
            // Two turn pairs raise the player's PP total to 3 for the play.
            for (int i = 0; i < 2; i++) { mgr.TurnEnd(); mgr.TurnEnd(); }
            mgr.OperateMgr.PlayCard(rallying, true);
            // The fanfare's +1/+1 takes the goblin from 1/2 to 2/3 and leaves the enemy goblin at
            // 1 attack.
            Assert.Equal(2, goblin.Atk);
            Assert.Equal(3, goblin.Life);
            Assert.Equal(1, enemyGoblin.Atk);
            Assert.Equal(2, rallying.Atk);
            // The fanfare's buff stays after the elf is destroyed.
            player.Destroy(rallying, null);
            Assert.Equal(2, goblin.Atk);
            Assert.Equal(3, goblin.Life);
        }

        [Fact]
        public void AwakeConditionHoldsOnlyFromSevenPlayPoints()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var treant = player.CreateNextIndexCard(Cards[100111030]);
            var skill = treant.Skills.Single();
            var pair = new BattlePlayerPair(player, mgr.BattleEnemy);

            // At the start the PP total is 1, so the condition fails.
            Assert.False(skill.CheckCondition(pair, new SkillConditionCheckerOption()));
            // Turn pairs are passed until the PP total reaches 7, the least value the condition
            // accepts.
            while (player.PpTotal < 7)
            {
                mgr.TurnEnd();
                mgr.TurnEnd();
            }
            Assert.True(skill.CheckCondition(pair, new SkillConditionCheckerOption()));
            player.MoveToHand(treant);
            mgr.OperateMgr.PlayCard(treant, true);
            // Played awakened, the treant reads 6/7.
            Assert.Equal(6, treant.Atk);
            Assert.Equal(7, treant.Life);
        }

        [Fact]
        public void DamageModifierAddsToSpellDamage()
        {
            var mgr = NewRuleBattle();
            var enemy = mgr.BattleEnemy;
            var player = mgr.BattlePlayer;
            // A PP total of 5 covers the banner and then the volley in one turn.
            while (player.PpTotal < 5)
            {
                mgr.TurnEnd();
                mgr.TurnEnd();
            }
            var banner = GiveToHand(player, 100211040);
            mgr.OperateMgr.PlayCard(banner, true);
            Assert.Contains(mgr.SkillProcessor.ActivatedSkills, s => s is Skill_damage_modifier);
            var volley = GiveToHand(player, 100211050);
            mgr.OperateMgr.PlayCard(volley, true);
            // With the banner's modifier in place, the volley leaves the enemy leader at 16 of 20.
            Assert.Equal(16, enemy.Class.Life);
            Assert.Contains(volley, player.CemeteryList);
        }

        [Fact]
        public void LastWordsActivateWhenDestroyedAndTheLeaderAtZeroLoses()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var spirit = PutInPlay(mgr, player, 100111050);
            // Life 20 - 17 = 3, so the last words' 2 damage leaves 1, one short of the win.
            enemy.Class.Damage(17);

            // The DESTROY management queues the last words on the processor, Run resolves them,
            // and CheckBattleEnd is only then asked about the leader.
            player.CardManagement(spirit, mgr.SkillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY, false);
            mgr.SkillProcessor.Run();
            mgr.CheckBattleEnd();

            Assert.True(spirit.IsDead);
            Assert.Equal(1, enemy.Class.Life);
            Assert.False(mgr.IsBattleEnd);

            var volley = GiveToHand(player, 100211050);
            // Passing turns until 2 PP are held lets the volley be paid for.
            while (player.Pp < 2) { mgr.TurnEnd(); mgr.TurnEnd(); }
            mgr.OperateMgr.PlayCard(volley, true);
            // The volley takes the last point, so the battle ends as a WIN.
            Assert.True(mgr.IsBattleEnd);
            Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.WIN, mgr.BattleResult);
        }

        [Fact]
        public void RobbingTakesTheTargetsAbilities()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var warden = PutInPlay(mgr, enemy, 100211010);
            var serpent = PutInPlay(mgr, enemy, 100011050);
            // Two turn pairs give the player enough PP for the thief.
            for (int i = 0; i < 2; i++) { mgr.TurnEnd(); mgr.TurnEnd(); }

            var thief = GiveToHand(player, 100111060);
            // The warden is passed as the chosen target of the thief's fanfare.
            mgr.OperateMgr.PlayCard(thief, true, new List<BattleCardBase> { warden });

            Assert.Contains(mgr.SkillProcessor.ActivatedSkills, s => s is Skill_rob_skill);
            Assert.True(thief.SkillApplyInformation.IsGuard);
            // The guard moves to the thief, while the serpent, not targeted, keeps its killer.
            Assert.False(warden.SkillApplyInformation.IsGuard);
            Assert.True(serpent.SkillApplyInformation.IsKiller);
            // The taken buff is kept as a copy that names the warden as its previous owner.
            Assert.Contains(thief.BuffInfoList, b => b.IsCopied && b.PreviousOwner == warden);
            Assert.False(BuffDetailInfoUI.NeedBuffDetailText(thief));
        }

        [Fact]
        public void CountdownAmuletCountsDownAtItsOwnersTurnStartAndItsLastWordsActivate()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var siege = PutInPlay(mgr, player, 100211070);
            // The countdown starts at 2 and drops by one at each of its owner's turn starts.
            Assert.Equal(2, siege.ChantCount);

            mgr.TurnEnd();
            mgr.TurnEnd();
            Assert.Equal(1, siege.ChantCount);
            // At 1, nothing fires, so the leader stays at 20.
            Assert.Equal(20, enemy.Class.Life);

            mgr.TurnEnd();
            mgr.TurnEnd();
            // At the second of its owner's turn starts the count reaches zero; the amulet is
            // destroyed and its last words take the leader from 20 to 17.
            Assert.True(siege.IsDead);
            Assert.Contains(siege, player.CemeteryList);
            Assert.Equal(17, enemy.Class.Life);
        }

        [Fact]
        public void SummonTokenPutsNewCardsIntoPlayUpToTheBoardLimit()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            // Three followers are on the board before the call.
            for (int i = 0; i < 3; i++) PutInPlay(mgr, player, 100011010);
            mgr.TurnEnd();
            mgr.TurnEnd();
            var call = GiveToHand(player, 100211080);
            mgr.OperateMgr.PlayCard(call, true);

            // The two tokens take the board from 3 to 5, its limit.
            Assert.Equal(5, player.InPlayCards.Count);
            Assert.Equal(2, player.InPlayCards.Count(c => c.BaseParameter.CardId == 900011010));
            // With the board full, even a 1-cost follower can't be played.
            Assert.False(player.CanPlay(GiveToHand(player, 100011010)));
        }

        [Fact]
        public void SummoningAListSendsTheCardsTheBoardHasNoRoomForToItsOverflow()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            // Four followers leave room for only one of the three tokens.
            for (int i = 0; i < 4; i++) PutInPlay(mgr, player, 100011010);
            var tokens = Enumerable.Range(0, 3).Select(_ => player.CreateNextIndexCard(900011010)).ToList();
            var list = new SkillBaseSummon.SummonedCardsList();
            tokens.ForEach(t => list.AddCardToSummonedCards(t));

            // The card argument is null, since this summon comes from a SummonInfo and not from a
            // played card.
            player.CardManagement(null, mgr.SkillProcessor, BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false, null, null, null,
                new BattlePlayerBase.SummonInfo(player.IsPlayer, list, SkillBaseSummon.SUMMON_TYPE.TOKEN, false, false));

            Assert.Equal(5, player.InPlayCards.Count);
            // The first token fills the fifth slot; the rest go to overflow in their order and
            // never enter play.
            Assert.Equal(new[] { tokens[0] }, list.summonedCards);
            Assert.Equal(tokens.Skip(1), list.overflowCards);
            Assert.All(list.overflowCards, c => Assert.False(c.IsInplay));
            // ToList returns all the cards, summoned and overflow, in the order they were added.
            Assert.Equal(tokens, list.ToList());
        }

        [Fact]
        public void SpellboostCountsSpellsPlayedWhileInHand()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var dragon = PutInPlay(mgr, enemy, 100011030);
            // A PP total of 7 pays for two volleys and the bolt.
            while (player.PpTotal < 7) { mgr.TurnEnd(); mgr.TurnEnd(); }
            var bolt = GiveToHand(player, 100011070);
            Assert.True(bolt.HasSpellCharge);
            mgr.OperateMgr.PlayCard(GiveToHand(player, 100211050), true);
            mgr.OperateMgr.PlayCard(GiveToHand(player, 100211050), true);
            // Each spell played while the bolt is in hand adds one charge: 2 after two volleys.
            Assert.Equal(2, bolt.SpellChargeCount);

            mgr.OperateMgr.PlayCard(bolt, true, new List<BattleCardBase> { dragon });
            // The charged bolt leaves the dragon at 1 life.
            Assert.Equal(1, dragon.Life);
        }

        [Fact]
        public void DestroySpellAndRushAndAmbushResolveThroughTheSkillClasses()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var dragon = PutInPlay(mgr, enemy, 100011030);
            // A PP total of 6 pays for the destroy spell and the boar.
            while (player.PpTotal < 6) { mgr.TurnEnd(); mgr.TurnEnd(); }

            mgr.OperateMgr.PlayCard(GiveToHand(player, 100211090), true, new List<BattleCardBase> { dragon });
            Assert.True(dragon.IsDead);
            Assert.Contains(mgr.SkillProcessor.ActivatedSkills, s => s is Skill_destroy);

            var goblin = PutInPlay(mgr, enemy, 100011010);
            var boar = GiveToHand(player, 100111070);
            mgr.OperateMgr.PlayCard(boar, true);
            Assert.True(boar.SkillApplyInformation.IsRush);
            // Rush lets the boar attack a follower in the turn it was played, but not the leader.
            Assert.False(boar.CanAttackTo(enemy.Class));
            Assert.True(boar.CanAttackTo(goblin));

            var stalker = PutInPlay(mgr, enemy, 100111080);
            Assert.True(stalker.SkillApplyInformation.IsSneak);
            // Sneak keeps the stalker from being chosen as the boar's attack target.
            Assert.False(boar.CanAttackTo(stalker));
        }

        [Fact]
        public void BarrierAndDamageCutLessenTheDamageFollowersTake()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var sprite = PutInPlay(mgr, enemy, 100111090);
            var bearer = PutInPlay(mgr, enemy, 100211100);
            var fighter = PutInPlay(mgr, player, 100011020);
            // A PP total of 8 pays for two casts of spell 100211060.
            while (player.PpTotal < 8) { mgr.TurnEnd(); mgr.TurnEnd(); }

            // The barrier takes the next damage whole, then it is gone; the cut takes 1 off each.
            mgr.OperateMgr.PlayCard(GiveToHand(player, 100211060), true);
            // The numbers show the spell's damage is 2: the barrier takes it all from the sprite,
            // and the bearer's cut of 1 leaves 2 - 1 = 1 taken.
            Assert.Equal(2, sprite.Life);
            Assert.Equal(3, bearer.Life);
            mgr.OperateMgr.PlayCard(GiveToHand(player, 100211060), true);
            // With its barrier gone, the sprite dies to the second 2 damage; the bearer again
            // loses only 1.
            Assert.True(sprite.IsDead);
            Assert.Equal(2, bearer.Life);

            // Combat damage is cut too.
            mgr.OperateMgr.Attack(fighter, bearer, true);
            // The fighter's 2 attack, less the cut of 1, leaves the bearer at 1, and the bearer's
            // return hit takes the fighter's 2 life.
            Assert.Equal(1, bearer.Life);
            Assert.Equal(0, fighter.Life);
        }

        [Fact]
        public void GrantedAbilitiesIgnoreWardEvolveForNoPointAttractTargetsAndAccelerate()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;

            // Accelerate: at 1 PP the card plays as its spell for the fixed cost.
            var knight = GiveToHand(player, 100211120);
            // At 1 PP the knight can be played only because accelerate lowers its cost to a fixed
            // 1.
            Assert.True(player.CanPlay(knight));
            BattleCardBase toldHandCard = null;
            // The handler records the hand card passed to the OnPlayCard event, for the Same check
            // below.
            player.OnPlayCard += (handCard, played, isReplay) => toldHandCard = handCard;
            mgr.OperateMgr.PlayCard(knight, true);
            // The play is told with the card from the hand (the replay record names it by its index).
            Assert.Same(knight, toldHandCard);
            Assert.Equal(0, player.Pp);
            // The accelerated spell deals 2 to the leader, from 20 to 18.
            Assert.Equal(18, enemy.Class.Life);
            Assert.DoesNotContain(knight, player.HandCardList);
            // The card that reaches the cemetery is the spell form 900211010, and it keeps the
            // knight as its original card.
            Assert.Contains(player.CemeteryList, c => c.BaseParameter.CardId == 900211010 && c.TransformInfo.Type == BattleCardBase.TransformType.Accelerate && c.TransformInfo.OriginalCard == knight);

            PutInPlay(mgr, enemy, 100211010);
            var fox = PutInPlay(mgr, player, 100111100);
            var marshal = PutInPlay(mgr, player, 100211110);
            while (player.EvolveWaitTurnCount > 0) { mgr.TurnEnd(); mgr.TurnEnd(); }

            // Ignoring Ward, the fox may hit the leader past the guard.
            Assert.True(fox.CanAttackTo(enemy.Class));
            mgr.OperateMgr.Attack(fox, enemy.Class, true);
            // The fox hits the leader past the warden's guard: 18 - 2 = 16.
            Assert.Equal(16, enemy.Class.Life);

            // Evolving the marshal takes no evolution point.
            int ep = player.Ep;
            mgr.OperateMgr.EvolutionCard(marshal, true);
            Assert.True(marshal.IsEvolution);
            Assert.Equal(ep, player.Ep);

            // The opponent's picking skills must pick the scarecrow.
            var goblin = PutInPlay(mgr, enemy, 100011010);
            var scarecrow = PutInPlay(mgr, enemy, 100111110);
            var burst = player.CreateNextIndexCard(Cards[100111040]);
            // The burst's selectable targets are limited to the scarecrow, though the goblin is
            // also on the enemy board.
            var targets = burst.Skills.Single().GetSelectableCards(new BattlePlayerPair(player, enemy), new SkillConditionCheckerOption()).ToList();
            Assert.Equal(new[] { scarecrow }, targets);
            Assert.Contains(goblin, enemy.InPlayCards);

            // Crystallize: short of the cost, the card plays as its amulet for the fixed cost.
            int pp = player.Pp;
            // The PP left must be under 6 for crystallize to apply.
            Assert.True(pp < 6);
            mgr.OperateMgr.PlayCard(GiveToHand(player, 100111120), true);
            // Crystallized, the card costs 1 and enters play as amulet 900111010.
            Assert.Equal(pp - 1, player.Pp);
            Assert.Contains(player.InPlayCards, c => c.BaseParameter.CardId == 900111010 && c.TransformInfo.Type == BattleCardBase.TransformType.Crystallize);
        }

        [Fact]
        public void DiscardDestroysTheTargetedHandCardsOfBothSides()
        {
            var mgr = NewRuleBattle();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var own = GiveToHand(player, 100011010);
            var theirs = GiveToHand(enemy, 100011010);
            // The skill is built straight from a SkillData row: discard on play, over both sides'
            // hand cards.
            var discard = new SkillCreator(own, player, enemy, null)
                .Create(new CardBasePrm.SkillData("discard", "when_play", "none", "character=both&target=hand", ""));

            // The two hand cards are passed as the skill's targets, and Run resolves it.
            discard.Start(new SkillBase.CallParameter(new[] { own, theirs }, mgr.SkillProcessor));
            mgr.SkillProcessor.Run();

            Assert.Contains(own, player.CemeteryList);
            Assert.DoesNotContain(theirs, enemy.HandCardList);
            Assert.Contains(theirs, enemy.CemeteryList);
        }

        [Fact]
        public void DrawingFromAnEmptyDeckLoses()
        {
            var mgr = NewRuleBattle();
            var enemy = mgr.BattleEnemy;
            // The enemy draws its whole deck, leaving it empty.
            enemy.Draw(enemy.DeckCardList.Count);
            // Ending the player's turn starts the enemy's, whose draw from the empty deck loses
            // the game by deck out.
            mgr.TurnEnd();
            Assert.True(mgr.IsBattleEnd);
            Assert.Equal(BattlePlayerBase.LoseReason.DeckOut, enemy.Lose);
            Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.WIN, mgr.BattleResult);
        }
    }
}
