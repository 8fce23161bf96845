/*
 * Shows a frame effect on an in-play card while it can attack, choosing the normal or evolve frame
 * from the card's template. The three constructor delegates are read on each update, so the frame
 * follows the card's current state. _currentEffect remembers the active frame, so a repeated
 * update leaves it alone and a change hides the old frame first. The unit subclass prefers the
 * evolve frame while the evolved mesh shows, and the null subclass does nothing.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 場のカードの枠のエフェクト: 攻撃できるときに枠を光らせる
    /// </summary>
    public class InPlayCardFrameEffectControl
    {
        protected readonly Func<CardTemplate> _getCardTemplate;
        protected readonly Func<bool> _getIsAbleToAttack;
        protected readonly Func<bool> _getIsUnableToAttackClass;

        /// <summary>今出しているエフェクト (出していなければ null)</summary>
        protected GameObject _currentEffect;

        public InPlayCardFrameEffectControl(Func<CardTemplate> getCardTemplate, Func<bool> getIsAbleToAttack, Func<bool> getIsUnableToAttackClass)
        {
            _getCardTemplate = getCardTemplate;
            _getIsAbleToAttack = getIsAbleToAttack;
            _getIsUnableToAttackClass = getIsUnableToAttackClass;
        }

        /// <summary>
        /// 攻撃できるかで枠のエフェクトを出し直す。getIsUnableToAttackClass を渡すとそれで
        /// リーダーに攻撃できないかを決める。isForce なら同じエフェクトでも出し直す。
        /// </summary>
        /// <summary>frameType picks the frame; null leaves it to the card's own state.</summary>
        public void UpdateCanAttackEffect(BattleCardView.CanAttackFrameType? frameType, bool isForce)
        {
            // A null frameType leaves this delegate null, so the constructor's delegate decides. A
            // value fixes the answer: for example, UnableToAttackClass makes it true.
            Func<bool> getIsUnableToAttackClass = null;
            if (frameType.HasValue)
            {
                bool isUnable = frameType.Value == BattleCardView.CanAttackFrameType.UnableToAttackClass;
                getIsUnableToAttackClass = () => isUnable;
            }
            // This goes through the virtual overload, so NullInPlayCardFrameEffectControl does
            // nothing here either.
            UpdateCanAttackEffect(getIsUnableToAttackClass, isForce);
        }

        public virtual void UpdateCanAttackEffect(Func<bool> getIsUnableToAttackClass = null, bool isForce = false)
        {
            // A missing attack delegate counts as unable to attack, so the frame is hidden.
            bool canAttack = _getIsAbleToAttack != null && _getIsAbleToAttack();
            if (!canAttack)
            {
                HideFrameEffect();
                return;
            }
            Func<bool> unableToAttackClass = getIsUnableToAttackClass ?? _getIsUnableToAttackClass;
            bool isUnableToAttackClass = unableToAttackClass != null && unableToAttackClass();
            GameObject effect = SelectEffect(isUnableToAttackClass);
            // When the frame is unchanged and isForce is false, returning here avoids deactivating
            // and reactivating the same object.
            if (effect == _currentEffect && !isForce)
            {
                return;
            }
            // The old frame is hidden before the new one shows, so this control keeps at most one
            // frame active.
            HideFrameEffect();
            // A template without the chosen frame leaves nothing shown and _currentEffect null.
            if (effect != null)
            {
                effect.SetActive(true);
                _currentEffect = effect;
            }
        }

        /// <summary>出すエフェクト: リーダーに攻撃できないときは進化の枠、できるときは通常の枠</summary>
        protected virtual GameObject SelectEffect(bool isUnableToAttackClass)
        {
            CardTemplate template = _getCardTemplate == null ? null : _getCardTemplate();
            if (template == null)
            {
                return null;
            }
            // The evolve frame has to exist. Otherwise the normal frame is used even for a card
            // that can't attack the class.
            if (isUnableToAttackClass && template.FrameEffectEvolve != null)
            {
                return template.FrameEffectEvolve;
            }
            return template.FrameEffectNormal;
        }

        public virtual void HideFrameEffect()
        {
            if (_currentEffect != null)
            {
                _currentEffect.SetActive(false);
            }
            // This is cleared even when the effect object was already destroyed, so the next
            // update starts fresh.
            _currentEffect = null;
        }
    }

    /// <summary>
    /// ユニットの枠のエフェクト: 場の見た目が進化後なら進化の枠を使う
    /// </summary>
    public class UnitInPlayCardFrameEffectControl : InPlayCardFrameEffectControl
    {
        public UnitInPlayCardFrameEffectControl(Func<CardTemplate> getCardTemplate, Func<bool> getIsAbleToAttack, Func<bool> getIsUnableToAttackClass)
            : base(getCardTemplate, getIsAbleToAttack, getIsUnableToAttackClass)
        {
        }

        protected override GameObject SelectEffect(bool isUnableToAttackClass)
        {
            CardTemplate template = _getCardTemplate == null ? null : _getCardTemplate();
            // An active evolved field mesh picks the evolve frame whatever isUnableToAttackClass
            // says; otherwise the base choice applies.
            if (template != null && template.FieldEvolMeshTemp != null && template.FieldEvolMeshTemp.gameObject.activeSelf && template.FrameEffectEvolve != null)
            {
                return template.FrameEffectEvolve;
            }
            return base.SelectEffect(isUnableToAttackClass);
        }
    }

    /// <summary>
    /// 枠のエフェクトを出さないカード (スペルなど)
    /// </summary>
    public class NullInPlayCardFrameEffectControl : InPlayCardFrameEffectControl
    {
        /// <summary>
        /// Null delegates cause no calls here, because both overrides below are empty.
        /// </summary>
        public NullInPlayCardFrameEffectControl()
            : base(null, null, null)
        {
        }

        public override void UpdateCanAttackEffect(Func<bool> getIsUnableToAttackClass = null, bool isForce = false)
        {
        }

        public override void HideFrameEffect()
        {
        }
    }
}
