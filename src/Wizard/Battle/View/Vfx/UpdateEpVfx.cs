/*
 * Pushes a player's evolve counts to the status panel in one step. Play looks up the
 * IStatusPanelControl on the view's status parent panel, passes it the stored counts and ends at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Wizard.Battle.View.Vfx
{
    public class UpdateEpVfx : VfxBase
    {
        private readonly IBattlePlayerView m_view;

        private readonly int m_evolveAbleCount;
        private readonly int m_evolveWaitTurnCount;


        public UpdateEpVfx(IBattlePlayerView battlePlayerView, int evolveAbleCount, int evolveWaitTurnCount)
        {
            m_view = battlePlayerView;
            m_evolveAbleCount = evolveAbleCount;
            m_evolveWaitTurnCount = evolveWaitTurnCount;
        }

        public override void Play()
        {
            base.Play();

            {
                var statuspane = m_view.StatusParentPanel.GetComponent<IStatusPanelControl>();
                // SetEp takes the wait-turn count first and the evolvable count second, the
                // reverse of this class's constructor order.
                statuspane.SetEp(m_evolveWaitTurnCount, m_evolveAbleCount);

            }



            IsEnd = true;
        }

    }
}
