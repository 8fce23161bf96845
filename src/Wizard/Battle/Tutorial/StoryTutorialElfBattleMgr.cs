using System.Collections.Generic;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The story tutorial of the Forest class (one winning turn).
    /// </summary>
    public class StoryTutorialElfBattleMgr : ClassStoryTutorialBattleMgrBase
    {
        public StoryTutorialElfBattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        protected override CardBasePrm.ClanType Clan { get { return CardBasePrm.ClanType.FOREST; } }

        protected override IEnumerable<int> ClassCards { get { return new[] { 100111010, 100111020, 100111070 }; } }
    }
}
