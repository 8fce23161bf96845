/*
 * Evolve effect that passes false to the EvolveVfx constructor and treats every card as
 * front-facing.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx {
    public class Class3dEvolveVfx : EvolveVfx {
        public Class3dEvolveVfx(BattleCardBase card, IBattleResourceMgr resourceMgr) : base(card, resourceMgr, false) {
        }

        /// <summary>
        /// The card argument is not consulted.
        /// </summary>
        protected override bool IsCardFront(BattleCardBase card) {
            return true;
        }
    }
}
