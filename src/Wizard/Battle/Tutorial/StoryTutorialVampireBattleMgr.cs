namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The story tutorial of the Vampire class (one winning turn).
    /// </summary>
    public class StoryTutorialVampireBattleMgr : ClassStoryTutorialBattleMgrBase
    {
        public StoryTutorialVampireBattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        protected override CardBasePrm.ClanType Clan { get { return CardBasePrm.ClanType.VAMPIRE; } }
    }
}
