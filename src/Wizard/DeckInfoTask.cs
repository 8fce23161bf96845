/*
 * Requests the player's decks, or the convention's, in one format or all formats. After a
 * successful reply it stores the maintenance card ids if sent, groups the decks and makes that
 * grouping DataMgr's current deck list. The format given to SetParameter also filters the parsed
 * decks.
 */
using LitJson;

namespace Wizard
{
    /// <summary>
    /// Loads the player's decks of a format (or of all formats) and files them as the deck list.
    /// </summary>
    public class DeckInfoTask : BaseTask
    {
        public class DeckInfoTaskParam : BaseParam
        {
            public int deck_format;
        }

        /// <summary>
        /// Kept for Parse; if SetParameter is never called, decks of every format are kept.
        /// </summary>
        private Format _format = Format.All;

        public DeckGroupListData DeckGroupListData { get; private set; }

        /// <param name="isConvention">Loads the convention's decks instead of the player's own.</param>
        public DeckInfoTask(bool isConvention)
        {
            type = isConvention ? ApiType.Type.DeckInfoConvention : ApiType.Type.DeckInfo;
        }

        public void SetParameter(Format format)
        {
            _format = format;
            DeckInfoTaskParam param = new DeckInfoTaskParam();
            param.deck_format = Data.FormatConvertApi(format);
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }
            JsonData data = ResponseData["data"];
            if (data.ContainsKey("maintenance_card_list"))
            {
                GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(data["maintenance_card_list"]);
            }
            DeckGroupListData = new DeckGroupListData(data, _format);
            // Gets the same reply data and format after the grouping is built.
            DeckListUtility.ParseDeckInfoResponceData(data, _format);
            GameMgr.GetIns().GetDataMgr().CurrentDeckListParamData = DeckGroupListData;
            return result;
        }
    }
}
