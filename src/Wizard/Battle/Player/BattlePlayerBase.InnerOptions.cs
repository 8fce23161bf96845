using Wizard.Battle;

namespace Wizard.Battle.Player
{
    /// <summary>
    /// A side made for a screen: the field it is shown on and the options (emotes, card options)
    /// its kind of opponent gets.
    /// </summary>
    public partial class BattlePlayerBase
    {
        /// <summary>What the side's leader emotes and its cards' options are made with (null: none).</summary>
        public IInnerOptionsBuilder InnerOptionsBuilder { get; private set; }

        /// <summary>The battle field the side is shown on.</summary>
        public BackGroundBase BackGround { get; private set; }

        protected BattlePlayerBase(BattleManagerBase battleMgr, bool isPlayer, BackGroundBase backGround, IInnerOptionsBuilder innerOptionsBuilder)
            : this(battleMgr, isPlayer, null)
        {
            BackGround = backGround;
            InnerOptionsBuilder = innerOptionsBuilder;
        }

        /// <summary>Joins the side to its opponent (before the decks are built).</summary>
        public void Setup(BattlePlayerBase opponent)
        {
            Opponent = opponent;
        }
    }
}
