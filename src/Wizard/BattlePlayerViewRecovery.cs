using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
    public static class BattlePlayerViewRecovery
    {
        /// <summary>
        /// Rebuilds a side's view after a recovery. isAnim: the hand is focused afterwards with its
        /// animation. forAi: a battle against the AI, where both sides are rebuilt at once and the
        /// battle restores the UI (hand focus included) itself afterwards.
        /// </summary>
        public static VfxBase Recovery(this IBattlePlayerView view, bool isAnim, bool forAi)
        {
            bool isFocusHand = isAnim && !forAi;
            return view.Recovery(doseFirst: false, isFocusHand: isFocusHand);
        }
    }
}
