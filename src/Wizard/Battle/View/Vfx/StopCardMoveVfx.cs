/*
 * Ends a card drag by snapping the card back to a stored hand pose and stopping the drag visuals.
 * Play restores the position and rotation, turns off the move effect, stops the slide sound,
 * clears the card's move flag and ends immediately.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{

    public class StopCardMoveVfx : VfxBase
    {
        private BattleCardBase m_card;//戻すカード
        private Vector3 m_pos;
        private Quaternion m_rot;

        public StopCardMoveVfx(BattleCardBase targetCard, Vector3 BasePos, Quaternion BaseRot)
        {
            // The pose is captured at construction and applied unchanged when Play runs.
            m_card = targetCard;
            m_pos = BasePos;
            m_rot = BaseRot;
        }

        public override void Play()
        {
            //手札の位置に戻す
            CardBackToHand();
            //エフェクトを消す処理
            StopMoveEffect();
            //サウンドを止める処理
            StopMoveSound();
            //移動終了
            m_card.SetOnMove(false);
            IsEnd = true;
        }

        /// <summary>
        /// カードを手札の位置に戻す
        /// </summary>
        private void CardBackToHand()
        {
            // Both values are applied as local values, so BasePos and BaseRot must be in the space
            // of the card's current parent.
            m_card.BattleCardView.GameObject.transform.localPosition = m_pos;
            m_card.BattleCardView.GameObject.transform.localRotation = m_rot;
        }

        private void StopMoveSound()
        {
            //フィールド到達したらSEを停止する
            GameMgr.GetIns().GetSoundMgr().StopSe(Se.TYPE.SYS_DRAG_SLIDE, 0f);
        }

        private void StopMoveEffect()
        {
            BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView.CardMoveEffectSwitch(false);
        }
    }
}
