/*
 * Shows an enhance effect on the normal cost label of a player-owned card in hand, and does
 * nothing at all during recovery. The decision is made at play time: the first step checks the
 * owner, the in-hand callback and isGenerateInHand. It then appends a load step and a play step,
 * which share effectGameObject through their closures.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class CostSwitchVfx : SequentialVfxPlayer
    {
        private readonly IBattleCardView _view;
        private readonly Func<bool>      _getIsInHandCard;
        private readonly Func<bool>      _getIsInPlayQueue;

        public CostSwitchVfx(IBattleCardView view, Func<bool> getIsInHandCard, Func<bool> getIsInPlayQueue, bool isGenerateInHand = true)
        {
            // Returning here leaves the sequence empty and every field unset.
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            GameObject effectGameObject = null;

            _view             = view;
            _getIsInHandCard  = getIsInHandCard;
            _getIsInPlayQueue = getIsInPlayQueue;

            Register(InstantVfx.Create(() =>
            {
                if (!_view.CardInfo.IsPlayer                                  ||
                    getIsInHandCard == null || !_getIsInHandCard()            ||
                    !isGenerateInHand
                ) return;

                Register(new WaitLoadEffectAndSetSeVfx("stt_act_enhance_1", "se_stt_act_enhance_1",
                    e =>
                    {
                        effectGameObject = e;

                        // インプレイされる場合は描画順序を上げる
                        if (_getIsInPlayQueue())
                        {
                            MotionUtils.SetLayerAll(effectGameObject, 31);
                        }
                    }
                ));

                // effectGameObject is read through a lambda because it only holds a value once the
                // load step above has run.
                Register(new PlayEffectAndSeVfx(() => effectGameObject, _view.CardTemplate.NormalCostLabelTemp.transform, true, false, false));
            }));
        }
    }
}
