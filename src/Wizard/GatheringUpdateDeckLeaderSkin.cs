/*
 * Builds the request for changing a deck's leader skin. The constructor fixes the API type, and
 * SetParameter wraps the deck number and skin id in a GatheringUpdateDeckLeaderSkinParam and
 * assigns it to Params, replacing any earlier param object; no response parsing is added.
 */
namespace Wizard
{
    /// <summary>
    /// 【新】闘いの祭典:リーダースキン着せ替え変更
    /// </summary>
    public class GatheringUpdateDeckLeaderSkin : BaseTask
    {
        public GatheringUpdateDeckLeaderSkin()
        {
            type = ApiType.Type.GatheringUpdateDeckLeaderSkin;
        }

        /// <summary>
        /// パラメータ指定
        /// </summary>
        /// <param name="deckNo">デッキ番号</param>
        /// <param name="leaderSkinId">リーダースキンID</param>
        public void SetParameter(int deckNo, int leaderSkinId)
        {
            GatheringUpdateDeckLeaderSkinParam param = new GatheringUpdateDeckLeaderSkinParam();
            param.deck_no = deckNo;
            param.leader_skin_id = leaderSkinId;
            this.Params = param;
        }

        public class GatheringUpdateDeckLeaderSkinParam : BaseParam
        {
            public int deck_no;
            public int leader_skin_id;
        }
    }
}
