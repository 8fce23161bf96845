using System.Linq;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// The card's view on the battle screen and the maker of its effects; null while the rules run
    /// without a screen.
    /// </summary>
    public partial class BattleCardBase
    {
        public IBattleCardView BattleCardView { get; set; }

        public ICardVfxCreator VfxCreator { get; private set; }

        /// <summary>The battle screen gives the card its view (on the object in the build info) and its effects' maker.</summary>
        public void SetupView(BattleCardView.BuildInfo buildInfo, bool isNullView = false)
        {
            BattleCardView = CreateView(buildInfo, isNullView);
            VfxCreator = CreateVfxCreator(IsPlayer, BattleCardView, isNullView);
        }

        /// <summary>The card shows in the view of the card it comes from (a transform), with an effects' maker of its own kind.</summary>
        public void ShareView(BattleCardBase from)
        {
            BattleCardView = from.BattleCardView;
            if (BattleCardView != null)
                VfxCreator = CreateVfxCreator(IsPlayer, BattleCardView, false);
        }

        /// <summary>The view of the card's kind: leader, follower, amulet or spell.</summary>
        protected virtual IBattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
        {
            if (IsClass)
            {
                return IsPlayer ? new PlayerClassBattleCardView(buildInfo) : (IBattleCardView)new EnemyClassBattleCardView(buildInfo);
            }
            if (IsUnit)
            {
                return new UnitBattleCardView(buildInfo);
            }
            if (IsField || IsChantField)
            {
                return isNullView ? new NullFieldBattleCardView(buildInfo) : new FieldBattleCardView(buildInfo);
            }
            return new SpellBattleCardView(buildInfo);
        }

        protected virtual ICardVfxCreator CreateVfxCreator(bool isPlayer, IBattleCardView battleCardView, bool isNullView)
        {
            if (isNullView)
            {
                return NullCardVfxCreator.GetInstance();
            }
            var resourceMgr = SelfBattlePlayer.BattleMgr.BattleResourceMgr;
            if (IsUnit)
            {
                return new UnitCardVfxCreator(isPlayer, this, battleCardView, resourceMgr);
            }
            if (IsSpell)
            {
                return new SpellCardVfxCreator(isPlayer, this, battleCardView, resourceMgr, () => SelfBattlePlayer.CardOnPlay == this);
            }
            if (IsField || IsChantField)
            {
                return new FieldCardVfxCreator(isPlayer, this, battleCardView, resourceMgr);
            }
            // A leader's effects reach its side's view (the status panel), which the screen gives the side before the cards' views.
            if (IsClass && battleCardView is ClassBattleCardViewBase classView)
            {
                return isPlayer ? new PlayerClassCardVfxCreator(classView, this, SelfBattlePlayer.BattleView, resourceMgr)
                    : (ICardVfxCreator)new EnemyClassCardVfxCreator(classView, this, SelfBattlePlayer.BattleView, resourceMgr);
            }
            return new CardVfxCreatorBase(isPlayer, this, battleCardView, resourceMgr);
        }

        /// <summary>The card's earth rite ran (no earth rite skill sets it in these rules yet).</summary>
        public bool IsExecutedEarthRite { get; set; }

        /// <summary>
        /// A leader's "can't activate fanfare" keeps this card's fanfare from activating: all cards,
        /// or the card's kind ("unit", "field", "spell").
        /// </summary>
        public bool IsCantActivateFanfare
        {
            get
            {
                var leaders = new[] { SelfBattlePlayer, OpponentBattlePlayer }.Where(p => p != null && p.Class != null).Select(p => p.Class);
                return leaders.SelectMany(c => c.SkillApplyInformation.CantActivateFanfareTypes)
                    .Any(t => t == "all" || (t == "unit" && IsUnit) || (t == "field" && IsField) || (t == "spell" && IsSpell));
            }
        }
    }
}
