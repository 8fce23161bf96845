/*
 * Builds the request for changing a deck's sleeve. The constructor fixes the API type, and
 * SetParameter wraps the deck number and sleeve id in a GatheringUpdateDeckSleeveParam assigned to
 * Params, replacing any earlier one.
 */
using System;

namespace Wizard
{
    /// <summary>
    /// 【新】闘いの祭典:スリーブ着せ替え変更
    /// </summary>
    public class GatheringUpdateDeckSleeve : BaseTask
    {
        public GatheringUpdateDeckSleeve()
        {
            type = ApiType.Type.GatheringUpdateDeckSleeve;
        }

        /// <summary>
        /// パラメータ指定
        /// </summary>
        /// <param name="deckNo">デッキ番号</param>
        /// <param name="sleeveId">スリーブID</param>
        public void SetParameter(int deckNo, long sleeveId)
        {
            GatheringUpdateDeckSleeveParam param = new GatheringUpdateDeckSleeveParam();
            param.deck_no = deckNo;
            // The sleeve id is a long, unlike the int deck number.
            param.sleeve_id = sleeveId;
            this.Params = param;
        }

        public class GatheringUpdateDeckSleeveParam : BaseParam
        {
            public int deck_no;
            public long sleeve_id;
        }
    }
}
