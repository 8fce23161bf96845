namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The story tutorial of the Necro class (one winning turn).
    /// </summary>
    public class StoryTutorialNecromancerBattleMgr : ClassStoryTutorialBattleMgrBase
    {
        public StoryTutorialNecromancerBattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        protected override CardBasePrm.ClanType Clan { get { return CardBasePrm.ClanType.NECRO; } }
    }
}
