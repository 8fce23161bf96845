using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    /// <summary>
    /// Dragging from a follower in play to the target of its attack: while held, the target under
    /// the pointer is locked on; letting go over a target it may attack selects it (the attack is
    /// made through the operations), anywhere else gives the attack up.
    /// </summary>
    public class AttackTargetSelectTouchProcessor : ITouchProcessor
    {
        protected readonly BattleManagerBase _battleMgr;
        protected readonly BattleCardBase _attackCard;
        protected readonly InputMgr _inputMgr;
        protected readonly Prediction _prediction;
        private BattleCardBase _focusedCard;
        private bool _isEnd;

        /// <summary>The attacker and the target the player let go on.</summary>
        public event Action<BattleCardBase, BattleCardBase> OnSelectTarget;

        public AttackTargetSelectTouchProcessor(BattleManagerBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr, Prediction prediction)
        {
            _battleMgr = battleMgr;
            _attackCard = touchCard;
            _inputMgr = inputMgr;
            _prediction = prediction;
            SetupTouchProcessorEvents();
        }

        /// <summary>The player's own selection attacks the target.</summary>
        protected virtual void SetupTouchProcessorEvents()
        {
            OnSelectTarget += (attacker, target) =>
                _battleMgr.VfxMgr.RegisterSequentialVfx(_battleMgr.OperateMgr.Attack(attacker, target, attacker.IsPlayer));
        }

        /// <summary>The opponent's leader and followers this card may attack now.</summary>
        protected List<BattleCardBase> GetTargets()
        {
            return _attackCard.OpponentBattlePlayer.ClassAndInPlayCardList.Where(c => _attackCard.CanAttackTo(c)).ToList();
        }

        public VfxBase Start()
        {
            _isEnd = !_attackCard.CanAttack();
            _focusedCard = null;
            return NullVfx.GetInstance();
        }

        public VfxBase Update(float dt, Camera camera)
        {
            if (_isEnd)
            {
                return NullVfx.GetInstance();
            }
            var targets = GetTargets().Where(c => c.BattleCardView != null && c.BattleCardView.GameObject != null).ToList();
            var hit = TouchControl.FindTouchPositionObject(targets.Select(c => c.BattleCardView.GameObject), camera);
            _focusedCard = hit == null ? null : targets.First(c => c.BattleCardView.GameObject == hit);
            if (_inputMgr.IsPress())
            {
                return NullVfx.GetInstance();
            }
            _isEnd = true;
            // A tap (let go soon, without moving) is no attack: it opens the card's detail.
            if (_focusedCard != null && OnSelectTarget != null && !_inputMgr.IsClick())
            {
                OnSelectTarget(_attackCard, _focusedCard);
            }
            return NullVfx.GetInstance();
        }

        public VfxWith<ITouchProcessor> End()
        {
            _focusedCard = null;
            return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
        }

        public bool CheckIsEnd()
        {
            return _isEnd || _battleMgr.TouchControl == null || _battleMgr.TouchControl.IsTouchCancel;
        }
    }
}
