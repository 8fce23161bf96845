using System.Collections.Generic;
using Wizard.Battle.UI;

namespace Wizard.Battle.View
{
    public partial class BattlePlayerView
    {
        /// <summary>
        /// The keyword panel for keywords that belong to no card (abilities, bosses): their texts
        /// come from the default card master.
        /// </summary>
        public static DialogBase CreateKeyPanel(UILabel label, IList<string> keywordList)
        {
            return CreateKeyPanel(label, keywordList, CardMaster.CardMasterId.Default);
        }

        /// <summary>The keyword panel of a text's keywords (an ability's text), from the default card master.</summary>
        public static DialogBase CreateKeyPanel(string skillDescription, UILabel label)
        {
            return CreateKeyPanel(skillDescription, label, CardMaster.CardMasterId.Default);
        }
    
        /// <summary>
        /// The detail panel opened from a battle log line, whose card picture is the log's texture.
        /// </summary>
        public void ShowDetailPanel(BattleManagerBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, DetailPanelControl.ShowRequest showRequest,
            BattleLogItem.CardTextureOption textureOption, int textureId)
        {
            ShowDetailPanel(battleMgrBase, operateMgr, card, showRequest, textureOption, logTextureId: textureId);
        }
    }
}
