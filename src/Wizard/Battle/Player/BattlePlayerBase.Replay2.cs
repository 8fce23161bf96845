using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player
{
    public partial class BattlePlayerBase
    {
        /// <summary>
        /// The turn's evolve-gauge step: the EP panel next to the icon shows the points and the
        /// turns still to wait before evolving is allowed.
        /// </summary>
        public SequentialVfxPlayer TurnEvolveControl(GameObject epIcon)
        {
            var vfx = SequentialVfxPlayer.Create();
            if (VfxCreator != null)
            {
                vfx.Register(VfxCreator.CreateUpdateEp(Ep, EvolveWaitTurnCount));
            }
            return vfx;
        }

        /// <summary>The player becomes active (its turn can be operated; the turn start's block on touching ends); fires OnPlayerActive once.</summary>
        public void PlayerActive()
        {
            if (_canNotTouchCardVfx != null)
                _canNotTouchCardVfx.End();
            _canNotTouchCardVfx = null;
            if (_isPlayerActive)
                return;
            _isPlayerActive = true;
            if (OnPlayerActive != null)
                OnPlayerActive();
        }

        /// <summary>The replay's opponent skips its turn-start effect and is made active at once.</summary>
        public void SetActive()
        {
            PlayerActive();
        }

        /// <summary>The draw effect of the drawn cards (the deck shuffle is not shown here).</summary>
        public VfxBase CardDrawVfx(List<BattleCardBase> drawList, bool isSkipShuffle, bool isOpenDrawSkill)
        {
            if (VfxCreator == null || drawList == null || drawList.Count == 0)
                return SequentialVfxPlayer.Create();
            return VfxCreator.CreateCardDraw(drawList, isOpenDrawSkill);
        }

        /// <summary>Spends BP for a choice brave card (never below 0); the panel shows the rest.</summary>
        public VfxBase UseBp(int cost, bool isVariableCost, bool isSelf = false)
        {
            int before = Bp;
            Bp = Math.Max(0, Bp - cost);
            if (OnAddBp != null && Bp != before)
                OnAddBp(Bp - before, IsPlayer, null);
            if (VfxCreator == null)
                return SequentialVfxPlayer.Create();
            return VfxCreator.CreateUseBp(Bp, Bp - before, () => BattleView.ChoiceBraveButtonTransform.position, isVariableCost, isSelf);
        }
    }
}
