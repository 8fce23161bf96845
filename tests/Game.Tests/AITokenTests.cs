/*
 * Checks how the AI's simulated token draw changes a virtual field: which hand a token lands in,
 * which side owns it, when a draw stops, and which cards are recorded as drawn. A static
 * constructor loads the master card data once for the whole class. Each test then builds a fresh
 * single battle with two 20-card filler decks and takes an enemy-side card as the token owner, and
 * Dispose tears that battle down afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wizard;
using Wizard.Battle.Card;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The AI's token draw (AITokenDrawUtility) on the field as the AI of a solo battle pictures it,
    /// and the simulation's amulet card (VirtualFieldBattleCard).
    /// </summary>
    public class AITokenTests : IDisposable
    {
        private const int SoldierToken = 900011010;
        private const int CrystalBloom = 900111010;
        private const int WarBanner = 100211040;
        private const int NoSuchCard = 999999999;

        private static readonly Dictionary<int, CardBasePrm> Cards;

        static AITokenTests()
        {
            var dir = AppContext.BaseDirectory;
            // Walks up from the build output until it finds a folder holding src/Resources/Master,
            // so the tests find the game data wherever they run from.
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            // DataRoot is switched only for the load and restored in finally, so a failing load
            // still leaves it as it was.
            var dataRoot = UnityEngine.Application.DataRoot;
            UnityEngine.Application.DataRoot = Path.Combine(dir, "src");
            try
            {
                Cards = CardBasePrm.LoadMaster();
            }
            finally
            {
                UnityEngine.Application.DataRoot = dataRoot;
            }
        }

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
        }

        private readonly SingleBattleMgr _mgr;
        private readonly AIVirtualCard _owner;
        private readonly AISituationInfo _situation = new AISituationInfo();

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own manager and fresh
        /// card indexes.
        /// </summary>
        public AITokenTests()
        {
            _mgr = new SingleBattleMgr(1);
            _mgr.SetupEnemyAI();
            var filler = Enumerable.Repeat(Cards[100011010], 20).ToList();
            _mgr.SetupBattle(CardBasePrm.ClanType.FOREST, filler, CardBasePrm.ClanType.ROYAL, filler, true);
            // The owner is created on the BattleEnemy side, the same side that NewField's hand
            // cards come from.
            _owner = new AIVirtualCard(_mgr.BattleEnemy.CreateNextIndexCard(Cards[100211080]));
        }

        private AIVirtualField NewField(int allyHandCount, bool isLatest = true)
        {
            var hand = Enumerable.Range(0, allyHandCount)
                .Select(_ => new AIVirtualCard(_mgr.BattleEnemy.CreateNextIndexCard(Cards[100011010]))).ToList();
            return new AIVirtualField(hand, new List<AIVirtualCard>(), isLatest, _mgr.EnemyAI);
        }

        private static List<AITokenInformation> Tokens(params int[] ids)
        {
            return ids.Select(id => new AITokenInformation(id)).ToList();
        }

        [Fact]
        public void DrawnTokensGoToTheAisHandAndAreRegisteredTogether()
        {
            var field = NewField(0);
            AITokenDrawUtility.ExecuteTokenDraw(_owner, _situation, field, Tokens(SoldierToken, CrystalBloom), true);

            Assert.Equal(new[] { SoldierToken, CrystalBloom }, field.AllyHandCards.Select(c => c.BaseCard.BaseParameter.CardId));
            Assert.All(field.AllyHandCards, c => Assert.Same(_owner, c.TokenOwner));
            Assert.All(field.AllyHandCards, c => Assert.False(c.BaseCard.IsPlayer));
            Assert.Equal(field.AllyHandCards, _situation.OwnDrewCardList);
            Assert.IsType<VirtualFieldBattleCard>(field.AllyHandCards[1].BaseCard);
        }

        [Fact]
        public void ATokenDrawnIntoAFullHandIsSkipped()
        {
            // With eight cards in hand, the first token makes nine and the second is dropped, so
            // this test pins nine as the hand's cap.
            var field = NewField(8);
            AITokenDrawUtility.ExecuteTokenDraw(_owner, _situation, field, Tokens(SoldierToken, CrystalBloom), true);

            Assert.Equal(9, field.AllyHandCards.Count);
            Assert.Equal(SoldierToken, Assert.Single(_situation.OwnDrewCardList).BaseCard.BaseParameter.CardId);
        }

        [Fact]
        public void AMissingTokenAbortsTheDrawBeforeAnyRegistration()
        {
            var field = NewField(0);
            // The second id has no master entry: the first token still reaches the hand, but the
            // draw stops there and nothing is recorded as drawn, not even that first token.
            AITokenDrawUtility.ExecuteTokenDraw(_owner, _situation, field, Tokens(SoldierToken, NoSuchCard, SoldierToken), true);

            Assert.Single(field.AllyHandCards);
            Assert.Empty(_situation.OwnDrewCardList);
        }

        [Fact]
        public void AnEnemyTokenOnAFieldAheadIsPicturedAsAnEnemyHandCard()
        {
            // With isLatest false and the last argument false, the token goes to the enemy hand
            // list as an EnemyHandVirtualCard on the player's side, and that same object is the
            // one recorded as drawn.
            var field = NewField(0, isLatest: false);
            AITokenDrawUtility.ExecuteTokenDraw(_owner, _situation, field, Tokens(SoldierToken), false);

            var handCard = Assert.IsType<EnemyHandVirtualCard>(Assert.Single(field.GetEnemyHandCardList()));
            var drawn = Assert.Single(_situation.OwnDrewCardList);
            Assert.Same(handCard, drawn);
            Assert.Same(drawn.BaseCard, handCard.BaseCard);
            Assert.True(drawn.BaseCard.IsPlayer);
        }
    }
}
