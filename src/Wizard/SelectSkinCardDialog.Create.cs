using System;
using System.Collections.Generic;

namespace Wizard
{
    public partial class SelectSkinCardDialog
    {
        /// <summary>The select mode (toggles and OK), not the acquire mode.</summary>
        public static void Create(Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>> selectSkinCardListInClassDic, Action<Dictionary<int, bool>> onClickOk, bool isDefaultExclude)
        {
            Create(selectSkinCardListInClassDic, onClickOk, isDefaultExclude, false, null);
        }
    }
}
