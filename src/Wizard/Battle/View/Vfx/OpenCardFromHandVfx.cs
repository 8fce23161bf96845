using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// A card in the opponent's hand shown to both players: it turns face up and comes to the
    /// middle of the board, enlarged, with the card-open sound (the legend one for a legendary
    /// card), and stays there a moment before the hand takes it back.
    /// </summary>
    public class OpenCardFromHandVfx : SequentialVfxPlayer
    {
        private const float MOVE_TIME = 0.3f;
        private const float SHOW_TIME = 0.8f;
        private const float SHOW_TIME_LEGEND = 1.2f;
        private const float SHOW_SCALE_RATE = 1.6f;
        private static readonly Vector3 SHOW_POSITION = new Vector3(0f, 0f, -1.5f);

        public OpenCardFromHandVfx(IBattleCardView cardView, bool isLegend)
        {
            if (BattleManagerBase.GetIns().IsRecovery) return;

            Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(isLegend ? Se.TYPE.DRAW_CARD_OPEN_LG : Se.TYPE.DRAW_CARD_OPEN);
                iTween.RotateTo(cardView.GameObject,
                    iTween.Hash("rotation", Vector3.zero,
                        "time", MOVE_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutExpo));
                iTween.MoveTo(cardView.GameObject,
                    iTween.Hash("position", SHOW_POSITION,
                        "time", MOVE_TIME,
                        "easetype", iTween.EaseType.easeOutExpo));
                iTween.ScaleTo(cardView.GameObject,
                    iTween.Hash("scale", Global.CARD_BATTLE_SCALE * SHOW_SCALE_RATE,
                        "time", MOVE_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutExpo));
            }));
            Register(WaitVfx.Create(MOVE_TIME + (isLegend ? SHOW_TIME_LEGEND : SHOW_TIME)));
        }
    }
}
