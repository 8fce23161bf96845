/*
 * Queues one instant step that hides the player's alert about having no selected evolution target,
 * run in order with any other steps registered later.
 */
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
  public class EvolutionHideMessageVfx : SequentialVfxPlayer
  {
    public EvolutionHideMessageVfx(BattleManagerBase battleMgr, IBattleResourceMgr resourceMgr)
    {
      Register(InstantVfx.Create(() =>
      {
        battleMgr.BattlePlayer.PlayerBattleView.HideAlertDialogue(PanelMgr.BattleAlertType.NoSelectedEvolutionTarget);
      }));
    }
  }
}
