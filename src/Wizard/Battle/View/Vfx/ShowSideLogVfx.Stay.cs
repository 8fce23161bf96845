namespace Wizard.Battle.View.Vfx {
    public partial class ShowSideLogVfx
    {
        /// <summary>
        /// A notice with no time of its own: it stays in the side log until the log stops it.
        /// </summary>
        public ShowSideLogVfx(BattleCardBase card, SkillBase skill, SideLogControl sideLogControl, string skillDescription, bool isEvol = false, BattlePlayerBase.SideLogInfo info = null, NetworkBattleReceiver.SideLogSkillInfo newReplaySkillInfo = null)
            : this(card, skill, sideLogControl, skillDescription, 0f, isEvol, info, newReplaySkillInfo)
        {
        }
    }
}
