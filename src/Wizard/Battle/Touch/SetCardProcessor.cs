/*
 * Prepares a card for play and picks the touch processor that follows. Start looks for an
 * accelerate or crystallize transform, builds the transformed card and its selectable skills, and
 * sets up the card through OperateMgr.InitSetCard. End clears the prediction and routes, in this
 * priority, to a fusion confirmation wait, a choice, a skill target selection or a direct
 * PlayCardProcessor. CheckIsEnd is always true, so End follows Start with no per-frame work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Popup;
using Wizard.Battle.View.Vfx;
using Wizard.Loader;

namespace Wizard.Battle.Touch
{
    public class SetCardProcessor : ITouchProcessor
    {
        protected readonly Prediction _prediction;
        protected readonly OperateMgr _operateMgr;
        protected readonly BattleManagerBase _battleManager;
        protected readonly BattlePlayer _battlePlayer;
        protected readonly BattleCardBase _actCard;

        /// <summary>
        /// Factory for the target-selection processor, used for the card's own skills; transform
        /// skills go through SkillTargetSelectTouchProcessor.Create instead.
        /// </summary>
        private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;


        protected List<SkillBase> _selectSkills;

        protected BattleCardBase _transformCard;
        protected IEnumerable<SkillBase> _transformSkills;

        private bool _isConfirmFusion;

        public SetCardProcessor(BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc)
        {
            _battleManager = battleMgr;
            _battlePlayer = battleMgr.BattlePlayer;
            _operateMgr = battleMgr.OperateMgr;
            _actCard = actCard;
            _prediction = prediction;
            _selectSkills = selectSkills;
            _getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
            // Fusion confirmation applies only when the player preference is on and the card can
            // fuse. It is never set in a FusionWaitProcessor, so the wait step does not start
            // another wait.
            _isConfirmFusion = !(this is FusionWaitProcessor) && PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_FUSION_CARD_PLAY_DIALOG) && actCard.IsFusionable;
        }

        public virtual VfxBase Start()
        {
            bool transformable = false;
            var transform = _actCard.GetAccelerateOrCrystallizeTransformSkill();
            if (transform != null)
            {
                // A foil owner card uses the next id: TransformId 100 on a foil card gives 101.
                int transformId = transform.TransformId + (transform.SkillPrm.ownerCard.BaseParameter.IsFoil ? 1 : 0);
                _transformCard = _battleManager.CreateTransformCardRegisterVfx(transform.SkillPrm.ownerCard, transformId, transform.SkillPrm.ownerCard.IsPlayer);
                _transformSkills = _transformCard.GetSelectTypeSkill(false, false, false, false, false);
                // The transform is offered only when its fixed-cost condition holds and the fixed
                // cost under the current PP is below the normal Cost, for example 2 against 5.
                transformable = _actCard.CheckConditionFixedUseCost(true) && _actCard.CalcFixedUseCost(_actCard.SelfBattlePlayer.Pp) < _actCard.Cost;
            }
            // A transform choice needs a transformed card with at least one skill, and none of its
            // skills may be a choice type.
            bool transformChoice = transformable && _transformSkills != null && _transformSkills.Count() > 0 && !_transformSkills.Any(s => s.IsChoiceType);

            // The target arrow is requested only when there are skills and no fusion confirmation
            // is pending; a pending confirmation also hides the action arrow.
            return SequentialVfxPlayer.Create(
                _operateMgr.InitSetCard(_actCard, _battlePlayer.IsSelfTurn, !_isConfirmFusion && _selectSkills.IsNotNullOrEmpty(), onCard:true, transformable:transformChoice, isNotShowSelectActionArrow:_isConfirmFusion)
            );
        }

        public VfxBase Update(float dt, Camera camera)
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<ITouchProcessor> End()
        {
            var nextProcessor = default(ITouchProcessor);
            var vfx = SequentialVfxPlayer.Create(
            );
            _prediction.Clear();

            bool hasSkill = _selectSkills.IsNotNullOrEmpty();
            // Routing order: fusion confirmation, then the card's own choice skills, then the
            // transformed card whenever Start created one, then other skills, then a plain play.
            bool isChoiceType = _selectSkills.Any(s => s.IsChoiceType);

            if(_isConfirmFusion) {
                nextProcessor = new FusionWaitProcessor(_battleManager, _actCard, _selectSkills, _prediction, _getSkillTargetSelectTouchProcessorFunc);
            } else if(isChoiceType) {
                nextProcessor = new ChoiceTouchProcessor(_battleManager, _actCard, _prediction, _selectSkills);
            } else if(_transformCard != null && _transformSkills != null) {
                // For a transformed card, a choice skill leads to a choice, other skills lead to
                // target selection, and no skills lead to a plain play with the original skills.
                if (_transformSkills.Any(s => s.IsChoiceType)) {
                    nextProcessor = new ChoiceTouchProcessor(_battleManager, _actCard, _prediction, _transformSkills.ToList(), transformCard: _transformCard);
                } else if (_transformSkills.Count() > 0) {
                    nextProcessor = SkillTargetSelectTouchProcessor.Create(_battleManager, _actCard, _transformSkills.ToList(), _prediction, transformCard: _transformCard);
                } else {
                    nextProcessor = new PlayCardProcessor(_battleManager, _actCard, _selectSkills, _prediction, false);
                }
            } else if(hasSkill) {
                nextProcessor = _getSkillTargetSelectTouchProcessorFunc(_actCard, null, _selectSkills, false);
            } else {
                nextProcessor = new PlayCardProcessor(_battleManager, _actCard, _selectSkills, _prediction, false);
            }
            return new VfxWith<ITouchProcessor>(vfx, nextProcessor);
        }

        public virtual bool CheckIsEnd()
        {
            return true;
        }
    }
}
