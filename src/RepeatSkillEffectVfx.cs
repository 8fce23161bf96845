/*
 * Only for the "when_destroy" timing and a present view and GameObject, queues an effect on the
 * card's transform followed by a one-second wait; otherwise the sequence stays empty.
 */
using Wizard.Battle.View.Vfx;

public class RepeatSkillEffectVfx : SequentialVfxPlayer
{
    private const float WAIT_REPEAT_TIME = 1.0f;

    public RepeatSkillEffectVfx(Wizard.Battle.View.IBattleCardView cardView, string repeatTiming, bool isSelf)
    {
        if (cardView == null || cardView.GameObject == null)
        {
            return;
        }

        if (repeatTiming == "when_destroy")
        {
            this.Register(new LoadAndPlayEffectVfx("btl_unique_twilightqueen_2", "se_btl_unique_twilightqueen_2", cardView.Transform, 0.0f));
            this.Register(WaitVfx.Create(WAIT_REPEAT_TIME));
            // Called while the object is being constructed, not when the sequence later plays.
            BattleManagerBase.GetIns().OperateMgr.CallOnShowRepeatSkillEffect(isSelf);
        }
    }
}
