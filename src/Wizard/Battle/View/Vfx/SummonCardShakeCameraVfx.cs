/*
 * Holds two players. SummonCardShakeCameraVfx plays the field-set mark at the card's in-play
 * position and shakes the camera in proportion to the card's cost. It then waits 0.3 s before
 * signalling that the shake is complete. FallToGroundVfx drops a card to local z 0 with a bounce,
 * tilts it at random and springs it back, and does nothing during recovery.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class SummonCardShakeCameraVfx : SequentialVfxPlayer
    {
        public SummonCardShakeCameraVfx(BattleCardBase pickCard)
        {
            Register(InstantVfx.Create(() =>
            {
                // ユニットが召喚された際の放射状マーク
                // CSもあるらしいが、目標を変更するのが面倒だったのでVFXで実装する
                Vector3 positionInView = pickCard.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(pickCard.BattleCardView);
                pickCard.BattleCardView.m_BackGround.StartFieldSetEffect(positionInView);
            }));
            // Shake strength is cost × 0.03 on each axis for 0.3 s. For example, cost 7 gives
            // 0.21, and the cap of 10 limits it to 0.3.
            Register(pickCard.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * (GetShakeCameraCost(pickCard) * 0.03f), 0.3f, 0));

            // The 0.3 s wait equals the shake duration, so ShakeComplete runs after the shake
            // ends.
            Register(SequentialVfxPlayer.Create(WaitVfx.Create(0.3f), pickCard.BattleCardView.m_BattleCamera.ShakeComplete()));
        }

        /// <summary>
        /// Uses the fixed use cost when CheckConditionFixedUseCost(false) holds, and otherwise the
        /// base cost. Values above 10 are cut to 10, and lower values pass through unchanged.
        /// </summary>
        private int GetShakeCameraCost(BattleCardBase card)
        {
            int cost = 0;
            if(card.CheckConditionFixedUseCost(false))
            {
                cost = card.FixedUseCost;
            }
            else
            {
                cost = card.BaseParameter.Cost;
            }
            cost = Mathf.Min(10, cost);
            return cost;
        }
    }

    public class FallToGroundVfx : SequentialVfxPlayer
    {
        public FallToGroundVfx(GameObject cardGameObject)
        {
            if (BattleManagerBase.GetIns().IsRecovery) return;
            Register(InstantVfx.Create(() =>
            {
                // Each tilt axis is a random angle between -20 and 20 degrees. Z stays at 0.
                Vector3 rotationAmount =
                    new Vector3(Random.value * 40 - 20, Random.value * 40 - 20, 0);
                iTween.MoveTo(cardGameObject,
                    iTween.Hash("z", 0f,
                        "time", 0.5f,
                        "islocal", true,
                        "easetype",
                        iTween.EaseType.easeOutBounce));
                // Any running rotate tweens are destroyed so the new tilt does not fight them.
                // Move and other tweens are left alone.
                var rotationComponents = cardGameObject.GetComponents<iTween>();
                foreach (var r in rotationComponents)
                {
                    if (r.type == "rotate")
                        GameObject.DestroyImmediate(r);
                }

                iTween.RotateTo(cardGameObject,
                    iTween.Hash("rotation", rotationAmount,
                        "time", 0.2f,
                        "easetype", iTween.EaseType.easeInQuad));
                // The 0.2 s delay starts the elastic return once the tilt ends, giving 0.7 s of
                // rotation in total. No wait is registered, so the player ends as soon as the
                // tweens are started.
                iTween.RotateTo(cardGameObject,
                    iTween.Hash("rotation", Vector3.zero,
                        "time", 0.5f,
                        "delay", 0.2f,
                        "easetype", iTween.EaseType.easeOutElastic));
            }));
        }
    }
}
