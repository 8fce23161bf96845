/*
 * Updates the grave counter shown on a player's status panel. The constructor counts the non-class
 * cards in the cemetery at that moment, so the number shown when Play runs is that snapshot, even
 * if the list changes before then. Play then refreshes hand playability and ends at once.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class CemeteryChangeVfx : VfxBase
    {

        protected readonly BattlePlayerBase m_battlePlayerBase;
        private readonly int m_cemeteryCount;

        public CemeteryChangeVfx(BattlePlayerBase battlePlayerBase) : base()
        {
            m_battlePlayerBase = battlePlayerBase;

            // For example, a cemetery holding three cards, one of them a class card, gives 2.
            for (int i = 0; i < battlePlayerBase.CemeteryList.Count; i++)
            {
                if (!battlePlayerBase.CemeteryList[i].IsClass)
                {
                    m_cemeteryCount++;
                }
            }
        }

        public override void Play()
        {
            m_battlePlayerBase.StatusPanelControl.SetGrave(m_cemeteryCount);
            m_battlePlayerBase.UpdateHandCardsPlayability();
            IsEnd = true;
        }
    }
}
