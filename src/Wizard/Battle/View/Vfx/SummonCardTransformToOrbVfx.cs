/*
 * Replaces the card's arrival with an orb effect spawned at the card's position. The orb flies
 * along a curved path to the card's in-play slot over 0.4 s while the summon-fall sound plays. A
 * matching 0.4 s wait holds the sequence until the orb arrives.
 */
using UnityEngine;
using Wizard.Battle.Sound;

namespace Wizard.Battle.View.Vfx
{
    public class SummonCardTransformToOrbVfx : SequentialVfxPlayer
    {
        public SummonCardTransformToOrbVfx(BattleCardBase pickCard)
        {
            Register(InstantVfx.Create(() =>
              {
              /// 後でCallVfxMgr.Register()するために、伝説召喚演出時、
              /// BattlePlayerBase.cs、CallLegendCard()でScaleを変更しているので、念のため戻しておく。
              pickCard.BattleCardView.GameObject.transform.localScale = Vector3.one;

              /// この箇所でカード追加エフェクトを再生させる
              Vector3 firstPos = pickCard.BattleCardView.Transform.position;
              // Only the orb's game object is tweened. The card view itself does not move here.
              GameObject orb = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_3, firstPos).GetGameObjIns();

              Vector3[] path = OrbMovePath(firstPos, pickCard, orb);

              GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_FALL);

              iTween.MoveTo(orb,
                  iTween.Hash("path", path,
                      "time", .4f,
                      "easetype", iTween.EaseType.easeInQuad,
                      "name", "SummonCardTransformToOrbVfx"));
          }));
            // The wait matches the 0.4 s tween time.
            Register(WaitVfx.Create(0.4f));
        }

        /// <summary>
        /// Builds a quadratic Bezier path sampled at 10 points. It runs from the orb's current
        /// position to the card's in-play position, passing a control point one unit from the card
        /// in a random direction in the XY plane. For example, an angle of 90 gives firstPos + (0,
        /// 1, 0).
        /// </summary>
        private Vector3[] OrbMovePath(Vector3 firstPos, BattleCardBase pickCard, GameObject orb)
        {
            Vector3 destination =
                pickCard.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(pickCard.BattleCardView);
            float randomAngle = Random.value * 360.0f;
            Vector3 controlPoint = firstPos +
                                   new Vector3(Mathf.Cos(randomAngle / 180.0f * Mathf.PI),
                                       Mathf.Sin(randomAngle / 180.0f * Mathf.PI),
                                       0.0f);
            return MotionUtils.GetBezierQuad(orb.transform.position, controlPoint, destination, 10);
        }
    }
}
