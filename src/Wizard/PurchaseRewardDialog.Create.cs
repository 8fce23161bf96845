/*
 * The three-argument Create passes its values unchanged to the four-argument overload, with
 * Layout.NORMAL as the layout.
 */
using System.Collections.Generic;

namespace Wizard
{
    public partial class PurchaseRewardDialog
    {
        /// <summary>The dialog in the normal layout.</summary>
        public static DialogBase Create(List<PurchaseRewardInfo> purchaseRewardsList, CardDetailUI cardDetail, bool useLargeDetailDialog)
        {
            return Create(purchaseRewardsList, cardDetail, useLargeDetailDialog, Layout.NORMAL);
        }
    }
}
