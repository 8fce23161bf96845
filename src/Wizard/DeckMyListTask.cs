using LitJson;

namespace Wizard
{
    /// <summary>
    /// The player's own decks of a format (or of all formats), for choosing one to share; unlike
    /// DeckInfoTask it does not replace the deck list the deck screens hold.
    /// </summary>
    public class DeckMyListTask : BaseTask
    {
        public class DeckMyListTaskParam : BaseParam
        {
            public int deck_format;
        }

        private Format _format = Format.All;

        public DeckGroupListData DeckGroupListData { get; private set; }

        public DeckMyListTask()
        {
            type = ApiType.Type.DeckMyList;
        }

        public void SetParameter(Format format)
        {
            _format = format;
            var param = new DeckMyListTaskParam();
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
            DeckGroupListData = new DeckGroupListData(data, _format);
            return result;
        }
    }
}
