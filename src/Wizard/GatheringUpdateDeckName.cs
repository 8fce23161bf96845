/*
 * Builds the request for renaming a deck. The constructor fixes the API type, and SetParameter
 * wraps the deck number and the new name in a GatheringUpdateDeckNameParam assigned to Params; no
 * response parsing is added.
 */
using System;

namespace Wizard
{
    /// <summary>
    /// 【新】闘いの祭典:デッキ名変更
    /// </summary>
    public class GatheringUpdateDeckName : BaseTask
    {
        public GatheringUpdateDeckName()
        {
            type = ApiType.Type.GatheringUpdateDeckName;
        }

        /// <summary>
        /// パラメータ指定
        /// </summary>
        /// <param name="deckNo">デッキ番号</param>
        /// <param name="deckName">デッキ名</param>
        public void SetParameter(int deckNo, string deckName)
        {
            GatheringUpdateDeckNameParam param = new GatheringUpdateDeckNameParam();
            param.deck_no = deckNo;
            // The name is stored exactly as passed, with no trimming or length check here.
            param.deck_name = deckName;
            this.Params = param;
        }

        public class GatheringUpdateDeckNameParam : BaseParam
        {
            public int deck_no;
            public string deck_name;
        }
    }
}
