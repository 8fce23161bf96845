using System;
using System.Collections.Generic;

namespace Wizard
{
    public partial class SelectCardPurchaseConfirmDialog
    {
        /// <summary>The confirmation of a pack bought with chosen cards (not the acquire-skin pack).</summary>
        public static void Create(PackConfig packConfig, PackChildGachaInfo gachaInfo, int buyPackNum, List<int> selectCardIdList, Action onDecide)
        {
            Create(packConfig, gachaInfo, buyPackNum, selectCardIdList, onDecide, false);
        }
    }
}
