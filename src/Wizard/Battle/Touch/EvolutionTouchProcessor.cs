using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    /// <summary>
    /// Evolve mode: a message asks the player for the follower to evolve. Letting go on one of
    /// the player's followers that can evolve goes on to its evolve (CheckEvolutionCardProcessor,
    /// with the targets its evolve skills pick); letting go anywhere else leaves evolve mode.
    /// Either way the message is hidden.
    /// </summary>
    public class EvolutionTouchProcessor : ITouchProcessor
    {
        protected readonly BattleManagerBase _battleMgr;
        protected readonly InputMgr _inputMgr;
        protected readonly IBattleResourceMgr _resourceMgr;
        protected readonly Prediction _prediction;
        private readonly bool _isDetailPanelEvolution;
        private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
        private BattleCardBase _selectedCard;
        private bool _isEnd;

        public EvolutionTouchProcessor(BattleManagerBase battleMgr, InputMgr inputMgr, IBattleResourceMgr resourceMgr, bool isDetailPanelEvolution,
            Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc, Prediction prediction)
        {
            _battleMgr = battleMgr;
            _inputMgr = inputMgr;
            _resourceMgr = resourceMgr;
            _isDetailPanelEvolution = isDetailPanelEvolution;
            _getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
            _prediction = prediction;
        }

        public VfxBase Start()
        {
            _selectedCard = null;
            _isEnd = false;
            return ShowEvolutionMessage();
        }

        /// <summary>The effect that asks for the follower to evolve.</summary>
        public virtual VfxBase ShowEvolutionMessage()
        {
            return new EvolutionShowMessageVfx(_battleMgr);
        }

        public VfxBase Update(float dt, Camera camera)
        {
            if (_isEnd || _inputMgr == null || !(BattleManagerBase.UseCustomMouse ? _inputMgr.IsClick() : _inputMgr.IsUp()))
                return NullVfx.GetInstance();
            var evolvable = _battleMgr.BattlePlayer.InPlayCards.Where(c => c.CanEvolution(true, true) && c.BattleCardView != null).ToList();
            var hit = TouchControl.FindTouchPositionObject(evolvable.Select(c => c.BattleCardView.GameObject), camera);
            _selectedCard = hit != null ? evolvable.FirstOrDefault(c => c.BattleCardView.GameObject == hit) : null;
            _isEnd = true;
            return NullVfx.GetInstance();
        }

        public VfxWith<ITouchProcessor> End()
        {
            VfxBase hide = new EvolutionHideMessageVfx(_battleMgr, _resourceMgr);
            if (_selectedCard == null || _battleMgr.TouchControl.IsForceEnd)
            {
                _prediction.Clear();
                // Evolve mode begun from the card detail closes its preview too.
                if (_isDetailPanelEvolution)
                    _battleMgr.TouchControl.ResetDetail();
                return new VfxWith<ITouchProcessor>(hide, null);
            }
            var selectSkills = _selectedCard.EvolutionSkills.Where(s => s.IsUserSelectType).ToList();
            return new VfxWith<ITouchProcessor>(hide, new CheckEvolutionCardProcessor(_battleMgr, _selectedCard, _inputMgr, selectSkills, _getSkillTargetSelectTouchProcessorFunc));
        }

        public bool CheckIsEnd()
        {
            return _isEnd;
        }
    }
}
