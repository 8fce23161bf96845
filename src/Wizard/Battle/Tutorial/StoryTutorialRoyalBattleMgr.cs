using System.Collections.Generic;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The story tutorial of the Royal class (one winning turn).
    /// </summary>
    public class StoryTutorialRoyalBattleMgr : ClassStoryTutorialBattleMgrBase
    {
        public StoryTutorialRoyalBattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        protected override CardBasePrm.ClanType Clan { get { return CardBasePrm.ClanType.ROYAL; } }

        protected override IEnumerable<int> ClassCards { get { return new[] { 100211010, 100211020, 100211030 }; } }
    }
}
