using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player
{
    public partial class BattlePlayerBase
    {
        /// <summary>Spends the count of evolve points (an evolution that uses EP spends 1); never below 0.</summary>
        public void GainCurrentEpCount(int count)
        {
            Ep = Math.Max(0, Ep - count);
        }

        /// <summary>
        /// A skill's EP change: with isAdd the points go up by the count (and the total with
        /// them when they pass it), otherwise they become the count. The status panel shows them.
        /// </summary>
        public VfxBase ModifyEp(int count, bool isAdd)
        {
            int before = Ep;
            Ep = Math.Max(0, isAdd ? Ep + count : count);
            EpTotal = Math.Max(EpTotal, Ep);
            if (BattleView == null)
                return NullVfx.GetInstance();
            return new EpChangeVfx(this, before, Ep, EpTotal);
        }
    }
}
