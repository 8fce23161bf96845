/*
 * Data for each menu entry: ranking type, format for the icon, and TextId for the title.
 */
using Wizard.UI.Ranking;

namespace Wizard.UI.Ranking 
{
    public class RankingMenuItemInitParam
    {
        public RankingUI.RANKING_TYPE RankingType { get; set; }
        public Format Format { get; set; }
        public string TextId { get; set; }
    }
}
