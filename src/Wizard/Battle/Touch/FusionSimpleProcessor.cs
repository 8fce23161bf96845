/*
 * Passes a fusion play on to a target-selection processor. Start disables the menu and the battle
 * log button, then creates that processor, and End returns it as the next processor with no effect
 * of its own. CheckIsEnd returns true from the start, and Update does nothing.
 */
using UnityEngine;
using Wizard.Battle.Skill;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
  public class FusionSimpleProcessor : ITouchProcessor
  {
    BattleManagerBase _battleMgr = null;
    BattleCardBase _card = null;
    SkillBase _selectSkill = null;
    Skill_fusion_metamorphose _fusionMetamorphoseSkill = null;

    ITouchProcessor _nextProcessor = null;

    public FusionSimpleProcessor(BattleManagerBase battleMgr, BattleCardBase card, SkillBase fusionSkill, Skill_fusion_metamorphose fusionMetamorphoseSkill)
    {
      this._battleMgr = battleMgr;
      this._card = card;
      this._selectSkill = fusionSkill;
      _fusionMetamorphoseSkill = fusionMetamorphoseSkill;
    }

    public VfxBase Start()
    {
      // If the card is no longer in hand, _nextProcessor stays null, so End passes null on as the
      // next processor.
      if (!_card.IsInHand)
      {
        return NullVfx.GetInstance();
      }

      _battleMgr.BattleUIContainer.DisableMenu();
      BattleLogManager.GetInstance().DisableButton();
      _nextProcessor = FusionTargetSelectTouchProcessor.Create(_battleMgr, _card, _selectSkill, _fusionMetamorphoseSkill);

      return NullVfx.GetInstance();
    }

    public VfxBase Update(float dt, Camera camera)
    {
      return NullVfx.GetInstance();
    }

    public VfxWith<ITouchProcessor> End()
    {
      return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), _nextProcessor);
    }

    /// <summary>
    /// The method is virtual, so a subclass may replace the immediate "finished" answer.
    /// </summary>
    public virtual bool CheckIsEnd()
    {
      return true;
    }
  }
}
