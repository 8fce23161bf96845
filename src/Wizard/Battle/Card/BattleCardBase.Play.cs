using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card
{
    public partial class BattleCardBase
    {
        /// <summary>The card was played from the hand; each handler gives the effect it adds.</summary>
        public event Func<VfxBase> OnPlay;

        /// <summary>The effects of the play handlers, run together (none: an empty effect).</summary>
        public VfxBase CallOnPlay()
        {
            var vfx = ParallelVfxPlayer.Create();
            if (OnPlay != null)
            {
                foreach (Func<VfxBase> handler in OnPlay.GetInvocationList())
                {
                    VfxBase result = handler();
                    if (result != null)
                        vfx.Register(result);
                }
            }
            return vfx;
        }
    }
}
