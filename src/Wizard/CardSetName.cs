namespace Wizard
{
    /// <summary>
    /// The names of one card set (a card pack or the basic set): a short one for lists and a long
    /// one for titles.
    /// </summary>
    public class CardSetName
    {
        public int Id { get; private set; }

        public string ShortName { get; private set; }

        public string LongName { get; private set; }

        public CardSetName(int id, string shortName, string longName)
        {
            Id = id;
            ShortName = shortName;
            LongName = longName;
        }

        //! ベーシックかカードパックのセット (tokens and other sets are not).
        public bool IsBasicOrPack
        {
            get { return Id == CardParameter.BASIC_CARD_SET_ID || (Id > CardParameter.BASIC_CARD_SET_ID && Id < CardParameter.TOKEN_CARD_SET_ID_MIN); }
        }
    }
}
