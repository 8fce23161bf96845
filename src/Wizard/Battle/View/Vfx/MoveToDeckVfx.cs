/*
 * Animates cards returning to a deck. Each card turns to a fixed rotation, moves to its side's
 * card holder, and is then stopped and deactivated. All cards animate in parallel, and only the
 * first card also spawns the spin effect that flies to the holder. During recovery the constructor
 * registers nothing, so the whole effect is empty. If recovery is set only by the time the steps
 * play, they snap position and rotation instead of tweening.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カード移動時のVFX
    /// </summary>
    public class MoveToDeckVfx : SequentialVfxPlayer
    {
        /// <summary>カード移動位置の最大値</summary>
        private const float MAX_Z_POSITION_MULTIPLIER = 7f;
        /// <summary>カードのローテーション値（プレイヤー）</summary>
        private const float CARD_ROT_Z_PLAYER = 280f;
        /// <summary>カードのローテーション値（対戦相手）</summary>
        private const float CARD_ROT_Z_OPPONENT = -100f;
        /// <summary>カードが回転する時間</summary>
        protected const float CARD_TURN_TIME = 0.2f;
        /// <summary>カードが動く時間</summary>
        protected const float CARD_MOVE_TIME = 0.2f;
        /// <summary>カードスピン時のエフェクトローテーション差分</summary>
        private const float EFFECT_ROTATE_DIFF = 5f;

        /// <summary>プレイヤーのカードかどうか</summary>
        private bool _isPlayer;

        /// <summary>
        /// Uses CardHolder for the player and ECardHolder for the opponent, based on _isPlayer.
        /// </summary>
        private Vector3 GetCardHolderPos => _isPlayer ? BattleManagerBase.GetIns().CardHolder.transform.position : BattleManagerBase.GetIns().ECardHolder.transform.position;
        /// <summary>
        /// Player cards end at local Z 280 and opponent cards at Z -100, both with X 0 and Y 180.
        /// </summary>
        private float GetCardRotZ => _isPlayer ? CARD_ROT_Z_PLAYER : CARD_ROT_Z_OPPONENT;

        public MoveToDeckVfx(IEnumerable<BattleCardBase> addCards, bool isPlayer)
        {
            //リカバリー時はインスタンスを生成しない
            if (BattleManagerBase.GetIns().IsRecovery) return;

            // Must be set before CreateCardMove runs, because the holder position is read while
            // each card's sequence is built.
            _isPlayer = isPlayer;

            var vfx = ParallelVfxPlayer.Create();
            foreach (var c in addCards)
            {
                // ToList()[0] is rebuilt on every pass, and the reference comparison flags just
                // the first card for the spin effect; the body never runs for an empty input, so
                // nothing is indexed.
                vfx.Register(CreateCardMove(c, c == addCards.ToList()[0]));
            }

            Register(vfx);
        }

        private VfxBase CreateCardMove(BattleCardBase card, bool makeCardEffect)
        {
            // Captured once when the sequence is built, so every step of this card targets the
            // same holder position.
            Vector3 cardHolderPos = GetCardHolderPos;
            var vfx = SequentialVfxPlayer.Create();
            var cardTransform = card.BattleCardView.GameObject.transform;

            // デッキに戻る時エフェクトに近づかないため、回転を即時に行う(回転そのもののタイミングはおかしくなるが…)
            vfx.Register(InstantVfx.Create(() =>
            {
                // Recovery is checked again at play time; when it is set, the card jumps straight
                // to the holder with its final rotation.
                if (BattleManagerBase.GetIns().IsRecovery)
                {
                    cardTransform.position = cardHolderPos;
                    cardTransform.localRotation = Quaternion.Euler(0f, 180f, GetCardRotZ);
                }
                else
                {
                    // The rotation starts immediately and runs asynchronously, so the wait below
                    // holds the sequence for its 0.2s.
                    iTween.RotateTo(card.BattleCardView.GameObject, iTween.Hash(
                    "x", 0f,
                    "y", 180f,
                    "z", GetCardRotZ,
                    "time", CARD_TURN_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutCubic));
                }

            }));
            vfx.Register(WaitVfx.Create(CARD_TURN_TIME));

            // デッキに戻る時のエフェクト(カードスピンのダミー)
            if (makeCardEffect)
            {
                vfx.Register(InstantVfx.Create(() =>
                {
                    // Start may return null or an effect with no instance; either way the spin is
                    // skipped and the card still moves.
                    var effectObj = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_MOVE_2);
                    var effectObject = (effectObj != null ? effectObj.GetGameObjIns() : null);

                    if (effectObject != null)
                    {
                        // The effect starts at the card's current position and rotation, is tilted
                        // 5 degrees around Y, and then travels to the holder over the same 0.2s as
                        // the card.
                        var trans = effectObj.transform;
                        trans.position = cardTransform.position;
                        trans.rotation = cardTransform.rotation;
                        trans.Rotate(0, EFFECT_ROTATE_DIFF, 0);

                        iTween.MoveTo(effectObject, iTween.Hash(
                        "position", cardHolderPos,
                        "time", CARD_MOVE_TIME,
                        "easetype", iTween.EaseType.easeInOutCubic));
                    }
                }));
            }

            // カードを移動させる
            vfx.Register(InstantVfx.Create(() =>
            {
                if (BattleManagerBase.GetIns().IsRecovery)
                {
                    cardTransform.position = cardHolderPos;
                    cardTransform.localRotation = Quaternion.Euler(0f, 180f, GetCardRotZ);
                }
                else
                {
                    iTween.MoveTo(card.BattleCardView.GameObject, iTween.Hash(
                        "position", cardHolderPos,
                        "time", CARD_MOVE_TIME,
                        "easetype", iTween.EaseType.easeInOutCubic));
                }

            }));
            // Each card takes 0.4s in total: a 0.2s turn plus a 0.2s move.
            vfx.Register(WaitVfx.Create(CARD_MOVE_TIME));

            vfx.Register(InstantVfx.Create(() =>
            {
                var cardViewObj = card.BattleCardView.GameObject;
                // Clears any tween still attached to the card before it is deactivated.
                iTween.Stop(cardViewObj);
                cardViewObj.SetActive(false);
            }));

            return vfx;
        }
    }
}
