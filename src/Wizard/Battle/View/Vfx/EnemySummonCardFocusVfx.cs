using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// Focuses a card the opponent plays before it is summoned: moves it to a spot in front of the
    /// board on the opponent's side (to the side when the card chooses targets, so they stay in
    /// sight) and sets battle scale, then waits for the motion.
    /// </summary>
    public class EnemySummonCardFocusVfx : SequentialVfxPlayer
    {
        private static readonly Vector3 FOCUS_POSITION = new Vector3(0f, 0.2f, -1f);
        private static readonly Vector3 FOCUS_POSITION_SELECT_TARGET = new Vector3(-0.6f, 0.2f, -1f);

        public EnemySummonCardFocusVfx(IBattleCardView cardView, float SUMMON_CARD_FOCUS_TIME, bool isSelectTarget = false)
        {
            // During recovery nothing is registered, as for the player's cards.
            if (BattleManagerBase.GetIns().IsRecovery) return;

            float time = SUMMON_CARD_FOCUS_TIME;
            Register(InstantVfx.Create(() =>
            {
                Vector3 position = isSelectTarget ? FOCUS_POSITION_SELECT_TARGET : FOCUS_POSITION;
                if (time <= 0f)
                {
                    cardView.GameObject.transform.position = position;
                    cardView.GameObject.transform.localScale = Global.CARD_BATTLE_SCALE;
                    return;
                }
                iTween.MoveTo(cardView.GameObject,
                    iTween.Hash("position", position,
                        "time", time,
                        "easetype", iTween.EaseType.easeOutExpo));
                iTween.ScaleTo(cardView.GameObject,
                    iTween.Hash("scale", Global.CARD_BATTLE_SCALE,
                        "time", time,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutExpo));
            }));
            Register(WaitVfx.Create(time));
        }
    }
}
