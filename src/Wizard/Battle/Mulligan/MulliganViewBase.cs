using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// Lays one side's mulligan cards out in its keep zone: a card kept sits in its slot, a card to
    /// be swapped is raised above it.
    /// </summary>
    public class MulliganViewBase
    {
        protected readonly GameObject _keepZone;
        protected readonly MulliganInfoControl _mulliganInfo;

        public MulliganViewBase(GameObject keepZone, MulliganInfoControl mulliganInfo)
        {
            _keepZone = keepZone;
            _mulliganInfo = mulliganInfo;
        }

        public VfxBase SortFirstDrawsToKeepZone(IList<BattleCardBase> firstDraws)
        {
            if (_keepZone == null)
                return NullVfx.GetInstance();
            return new PlayerMulliganCardSortOutVfx(_keepZone, firstDraws, _mulliganInfo);
        }

        /// <summary>Puts the card in slot <paramref name="index"/> of the zone (of the first hand's size).</summary>
        public static VfxBase MoveCardToMulliganZone(BattleCardBase card, GameObject keepZone, int index,
            MulliganInfoControl mulliganInfo)
        {
            return InstantVfx.Create(() => PlaceCard(card, keepZone, index, false));
        }

        public VfxBase MoveCardToStaticPosition(BattleCardBase card, int index, bool isAbandon)
        {
            return InstantVfx.Create(() => PlaceCard(card, _keepZone, index, isAbandon));
        }

        private static void PlaceCard(BattleCardBase card, GameObject keepZone, int index, bool isAbandon)
        {
            if (card.BattleCardView == null || card.BattleCardView.GameObject == null)
                return;
            Transform transform = card.BattleCardView.GameObject.transform;
            if (keepZone != null)
                transform.parent = keepZone.transform;
            int count = System.Math.Max(BattlePlayerBase.FIRST_HAND_COUNT, index + 1);
            transform.localPosition = MulliganInfoControl.GetSlotPosition(index, count, isAbandon);
        }
    }
}
