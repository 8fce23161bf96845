/*
 * Holds a fusion card play while a confirmation dialog is open, then either continues the normal
 * set-card flow or cancels the selection. The constructor opens the dialog: its OK callback sets
 * _isOkClicked and its close callback clears _isOpenDialog. Start prepares any accelerate or
 * crystallize transform and blocks card touches. CheckIsEnd waits until the dialog has closed and
 * the application has focus, and End then picks a path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Skill;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class FusionWaitProcessor : SetCardProcessor
	{
		/// <summary>
		/// Set true before the dialog is shown, and only the dialog's close callback sets it back
		/// to false.
		/// </summary>
		bool _isOpenDialog = false;
		/// <summary>
		/// Only the OK callback sets this. A dialog closed any other way leaves it false, so End
		/// takes the cancel path.
		/// </summary>
		bool _isOkClicked = false;
    CanNotTouchCardVfx _canNotTouchVfx = null;
		DialogBase _dialog;
		public FusionWaitProcessor(BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, System.Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc)
        : base(battleMgr, actCard, selectSkills, prediction, getSkillTargetSelectTouchProcessorFunc)
      {
        _isOpenDialog = true;
        _dialog = _battleManager.BattlePlayer.PlayerBattleView.ShowFusionCardPlayDialog(new EventDelegate(new EventDelegate.Callback(() =>
        {
          _isOkClicked = true;
        })), () =>
          {
						_isOpenDialog = false;
          });
      }

    public override VfxBase Start()
    {
      // If the card has an accelerate or crystallize transform skill, a transform card is created
      // for the skill's owner and its select-type skills are stored. End later passes to
      // InitSetCard whether any of these exist.
      var accelerateOrCrystallizeTransformSkill = _actCard.GetAccelerateOrCrystallizeTransformSkill();
      if (accelerateOrCrystallizeTransformSkill != null)
      {
        _transformCard = _battleManager.CreateTransformCardRegisterVfx(accelerateOrCrystallizeTransformSkill.SkillPrm.ownerCard, accelerateOrCrystallizeTransformSkill.TransformId, accelerateOrCrystallizeTransformSkill.SkillPrm.ownerCard.IsPlayer);
        _transformSkills = _transformCard.GetSelectTypeSkill(false, false, false, false, false);
      }

      // Registered as an immediate effect so card touches are blocked while the dialog is up. Both
      // paths through End end it.
      _canNotTouchVfx = new CanNotTouchCardVfx(true, false);
      _battleManager.VfxMgr.RegisterImmediateVfx(_canNotTouchVfx);
      return NullVfx.GetInstance();
    }

    public override bool CheckIsEnd()
    {
			return !_isOpenDialog && UIManager.GetInstance().ApplicationHasFocus;

    }

    public override VfxWith<ITouchProcessor> End()
    {
      bool hasFocus = UIManager.GetInstance().ApplicationHasFocus;
      // On a forced end or lost focus, this method closes the dialog itself if it is still open.
      if (_battleManager.TouchControl.IsForceEnd || !hasFocus)
      {
        if (_dialog != null && _dialog.IsOpen())
        {
          _dialog.Close();
        }
      }

      var seqVfx = SequentialVfxPlayer.Create();
      // Continue only if OK was clicked, there was no forced end and the application has focus.
      // For example, OK clicked but focus lost leads to the cancel path.
      if (_isOkClicked && !_battleManager.TouchControl.IsForceEnd && hasFocus)
      {
        if (_canNotTouchVfx != null)
        {
          _canNotTouchVfx.End(false);
        }
        if (_selectSkills.IsNotNullOrEmpty())
        {
          // If the card's view is already in the play queue, only the base End effect is queued.
          if (!_battlePlayer.BattleView.PlayQueueView.IsCardInQueue(_actCard.BattleCardView))
          {
            // The sixth argument is true only when Start found at least one transform select-type
            // skill.
            seqVfx.Register(SequentialVfxPlayer.Create(
              _operateMgr.InitSetCard(_actCard, _battlePlayer.IsSelfTurn, _selectSkills.IsNotNullOrEmpty(), false, false, _transformSkills != null && _transformSkills.Count() > 0, true, false, false)));
          }
        }
        // The base End supplies the follow-up effect, queued after the set-card step, and the next
        // processor that is returned.
        var vfxWithProcessor = base.End();
        seqVfx.Register(vfxWithProcessor.Vfx);
        return new VfxWith<ITouchProcessor>(seqVfx, vfxWithProcessor.Value);
      }
      else
      {
        // カードのタッチを戻す
        seqVfx.Register(InstantVfx.Create(() =>
        {
          // Clears the selected cards, cancels this card's selection, and restores the log button,
          // turn-end button and menu.
          _battleManager.BattlePlayer.PlayerBattleView.ClearSelectCardList();
          _battleManager.OperateMgr.SelectCancel(_actCard, true);
          BattleLogManager.GetInstance().EnableButton();
          _battleManager.BattlePlayer.PlayerBattleView.ShowTurnEndButton(false);

          _battleManager.BattleUIContainer.EnableMenu();
          _battleManager.BattlePlayer.PlayerBattleView.ForceStopShowSelect();
        }));

        // Touch blocking is lifted as a separate step after the restore step.
        seqVfx.Register(InstantVfx.Create(() =>
        {
          if (_canNotTouchVfx != null)
          {
            _canNotTouchVfx.End(false);
          }
        }));
        // On cancel, no next processor is returned.
        return new VfxWith<ITouchProcessor>(seqVfx, null);
      }
    }
  }
}
