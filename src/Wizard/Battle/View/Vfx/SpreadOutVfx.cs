/*
 * Fans a list of cards out into a horizontal row centred on the parent, in local coordinates.
 * CreateSpreadOutVfx returns a sub-sequence: one instant step starts a local iTween move for every
 * card, then a wait of the same length holds the sequence until the motion ends. Row slots come
 * from GetSortPosition, and the facing of cards being shown comes from _isVisible through
 * GetRotationY.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 生成したカード (トークン) を手前に重ねて見せ、横に広げて並べる演出の基底
    /// 広げた後の行き先 (手札・デッキ) は派生クラスが続けて登録する。
    /// </summary>
    public class SpreadOutVfx : SequentialVfxPlayer
    {
        /// <summary>広げる時間</summary>
        protected const float CARD_SORT_TIME = 0.3f;

        /// <summary>広げたカード同士の間隔</summary>
        protected const float CARD_SORT_INTERVAL = 110f;

        /// <summary>重ねた位置・広げた列の高さと奥行き</summary>
        protected const float CARD_SORT_POS_Y = -50f;
        protected const float CARD_SORT_POS_Z = -330f;

        /// <summary>表向きで見せるか (相手のカードなどは裏向き)</summary>
        protected bool _isVisible = true;

        /// <summary>表向きなら 0、裏向きなら 180 (Y軸の回転)</summary>
        protected float GetRotationY
        {
            get { return _isVisible ? 0f : 180f; }
        }

        /// <summary>
        /// count 枚を中央揃えで並べたときの index 番目の位置 (ローカル座標)
        /// </summary>
        protected Vector3 GetSortPosition(List<BattleCardBase> cards, int index, int count)
        {
            // Centres the row on x = 0: with count 3, indexes 0, 1, 2 give -110, 0 and 110; with
            // count 4 they give -165, -55, 55 and 165.
            float x = (index - (count - 1) * 0.5f) * CARD_SORT_INTERVAL;
            return new Vector3(x, CARD_SORT_POS_Y, CARD_SORT_POS_Z);
        }

        /// <summary>
        /// カードを横に広げる演出。isActivateCards なら重ねた位置から表示して広げる (変身後の新しいカードなど)
        /// </summary>
        protected VfxBase CreateSpreadOutVfx(List<BattleCardBase> cards, bool isActivateCards)
        {
            var spreadVfx = SequentialVfxPlayer.Create();
            // During recovery, or with no cards, the sequence stays empty, so nothing moves and
            // there is no wait.
            if (BattleManagerBase.GetIns().IsRecovery || cards.Count == 0)
            {
                return spreadVfx;
            }
            spreadVfx.Register(InstantVfx.Create(() =>
            {
                for (int i = 0; i < cards.Count; i++)
                {
                    var cardObject = cards[i].BattleCardView.GameObject;
                    if (isActivateCards)
                    {
                        // Slot 0 of a one-card row is x = 0, so every activated card starts from
                        // the same stacked spot.
                        cardObject.transform.localPosition = GetSortPosition(cards, 0, 1);
                        cardObject.transform.localRotation = Quaternion.Euler(-10f, GetRotationY, 1.5f);
                        cardObject.SetActive(true);
                    }
                    iTween.MoveTo(cardObject, iTween.Hash(
                        "position", GetSortPosition(cards, i, cards.Count),
                        "time", CARD_SORT_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutQuad));
                }
            }));
            // Matches CARD_SORT_TIME so later steps start only once the tweens have finished.
            spreadVfx.Register(WaitVfx.Create(CARD_SORT_TIME));
            return spreadVfx;
        }
    }
}
