/*
 * Builds a parallel effect that, on the player's own turn, marks each in-play unit with no attacks
 * left as finished and shows the alert about having no selected evolution target.
 */
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
  public class EvolutionShowMessageVfx : ParallelVfxPlayer
  {
    public EvolutionShowMessageVfx(BattleManagerBase battleMgr)
    {
      var cardList = battleMgr.BattlePlayer.InPlayCards.ToList();
      for (var i = 0; i < cardList.Count(); i++)
      {
        // IsSelfTurn is read here when the effect is built, but it is checked again inside the
        // alert step when that step runs.
        if (battleMgr.BattlePlayer.IsSelfTurn && cardList[i].IsUnit && cardList[i].AttackableCount <= 0)
        {
          Register(cardList[i].BattleCardView.ShowAttackFinished());
        }
      }

      Register(InstantVfx.Create(() =>
      {
        if (battleMgr.BattlePlayer.IsSelfTurn)
        {
          battleMgr.BattlePlayer.PlayerBattleView.ShowAlert(PanelMgr.BattleAlertType.NoSelectedEvolutionTarget);
        }
      }));
    }
  }
}
