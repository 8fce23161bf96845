namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The story tutorial of the Nemesis class (one winning turn).
    /// </summary>
    public class StoryTutorialNemesisBattleMgr : ClassStoryTutorialBattleMgrBase
    {
        public StoryTutorialNemesisBattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        protected override CardBasePrm.ClanType Clan { get { return CardBasePrm.ClanType.NEMESIS; } }
    }
}
