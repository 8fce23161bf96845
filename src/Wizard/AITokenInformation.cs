namespace Wizard
{
    /// <summary>
    /// A token that an AI tag makes (a card id of the card master).
    /// </summary>
    public class AITokenInformation
    {
        public int TokenId { get; private set; }

        public AITokenInformation(int tokenId)
        {
            TokenId = tokenId;
        }
    }
}
