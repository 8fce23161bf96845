namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The story tutorial of the Witch class (one winning turn).
    /// </summary>
    public class StoryTutorialWitchBattleMgr : ClassStoryTutorialBattleMgrBase
    {
        public StoryTutorialWitchBattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        protected override CardBasePrm.ClanType Clan { get { return CardBasePrm.ClanType.WITCH; } }
    }
}
