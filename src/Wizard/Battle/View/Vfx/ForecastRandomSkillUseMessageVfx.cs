/*
 * Shows and hides the random-element battle alert on the player's battle view. Both classes act in
 * their constructors and register no steps, so the alert changes as soon as the object is created.
 * It does not wait for the sequence to play.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// ランダムなカードを使用する能力がある場合のみ、効果範囲が広いアラートを出す
    /// </summary>
    public class ForecastRandomSkillUseMessageVfx : SequentialVfxPlayer
    {

        public ForecastRandomSkillUseMessageVfx(IBattleResourceMgr resourceMgr)
        {
            BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView
                .ShowAlert(PanelMgr.BattleAlertType.ContainRandomElement, false, null);

        }

        public static ForecastRandomSkillUseMessageVfx Create(IBattleResourceMgr resourceMgr) =>
            new ForecastRandomSkillUseMessageVfx(resourceMgr);
    }
    
    public class HideForecastRandomSkillUseMessageVfx : SequentialVfxPlayer
    {

        public HideForecastRandomSkillUseMessageVfx()
        {
            BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView
                .HideAlertDialogue(PanelMgr.BattleAlertType.ContainRandomElement);

        }

        public static HideForecastRandomSkillUseMessageVfx Create() =>
            new HideForecastRandomSkillUseMessageVfx();
    }

}
