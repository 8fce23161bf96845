/*
 * A field card whose view is a null view and whose effects creator is a no-op, so its actions
 * produce no visuals. Its skills come from a SimulateSkillCreator.
 */
using Wizard.Battle.Operation;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card
{
    public class VirtualFieldBattleCard : FieldBattleCard, IVirtualBattleCard
    {
        public bool UsedRandomSkill { get; set; }

        public VirtualFieldBattleCard(BattleCardBase.BuildInfo buildInfo) : base(buildInfo)
        {
        }

        /// <summary>
        /// isNullView is ignored; this card always gets a null view.
        /// </summary>
        protected override IBattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
        {
            return new NullFieldBattleCardView(buildInfo);
        }

        protected override ICardVfxCreator CreateVfxCreator(bool isPlayer, IBattleCardView battleCardView,
            bool isNullView)
        {
            return NullCardVfxCreator.GetInstance();
        }

        /// <summary>
        /// The skill creator is built from this card and both players, using the resource manager
        /// from the card's build info.
        /// </summary>
        public override SkillCreator CreateSkillCreator(BattlePlayerBase selfBattlPlayer,
            BattlePlayerBase opponentBattlePlayer, Resource.IBattleResourceMgr resourceMgr)
        {
            return new SimulateSkillCreator(this, selfBattlPlayer, opponentBattlePlayer,
                _buildInfo.ResourceMgr);
        }
    }
}
