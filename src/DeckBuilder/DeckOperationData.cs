// using Wizard.Scripts.Converter;  (no such namespace; nothing here used it)
// using MasterData;  (no such namespace; nothing here used it)

namespace DeckBuilder
{
    // DeckCode生成用
    public class GenerateDeckCode
    {
        /// <summary>
        /// The lowercase field name likely corresponds to a JSON key, so renaming it can break
        /// parsing.
        /// </summary>
        public string deck_code;
    }

    // DeckCodeから各情報を取得用
    public class GetDeckDataFromCode
    {
        public int ClanId;
        public int SubClanId;
        public bool IsSubClanSet;
        public int[] CardIds;
        public string MyRotationId;
    }
}
