/*
 * Adds token cards to one side's virtual hand during AI simulation. For each requested token id it
 * asks the field's token manager for a token card, initializes it as drawn by the owner card, and
 * collects it if that hand holds fewer than 9 cards. On the enemy side of a field that is not the
 * latest action field, the token is rebuilt as an EnemyHandVirtualCard first. After the loop the
 * collected list is registered with the situation as its own drawn cards.
 */
using System.Collections.Generic;

namespace Wizard
{
    public static class AITokenDrawUtility
    {
        /// <summary>
        /// トークンカードをドロー
        /// </summary>
        /// <param name="tagOwner">ドローしたトークンの発生元</param>
        /// <param name="situation"></param>
        /// <param name="field"></param>
        /// <param name="tokenIds">ドローするトークンのID</param>
        /// <param name="isAlly">味方側のドローならtrue、敵側ならfalse</param>
        public static void ExecuteTokenDraw(AIVirtualCard tagOwner, AISituationInfo situation, AIVirtualField field,
            List<AITokenInformation> tokenIds, bool isAlly)
        {
            // Starts null and is replaced by AddElementToList's return value; if no token passes
            // the hand check, null is what gets registered.
            List<AIVirtualCard> tokenCards = null;

            for(int i = 0; i < tokenIds.Count; i++)
            {
                var aiToken = tokenIds[i];
                var tokenId = aiToken.TokenId;

                var token = field.AI.tokenManager.GetTokenFromId(tokenId, isAlly, field, true);

                if (token == null)
                {
                    AIConsoleUtility.LogError(string.Format("AITokenDrawUtility.ExecuteTokenDraw() error!! tokenCard:{0} is null", tokenId));
                    // Returning here also skips the registration at the end, so tokens collected
                    // earlier in the loop are not registered.
                    return;
                }

                if (isAlly)
                {
                    // The hand limit check: with 9 or more cards in hand the token is silently
                    // skipped and the loop moves on.
                    if (field.AllyHandCards.Count < 9)
                    {
                        token.InitAtDrawToken(tagOwner, situation);

                        tokenCards = AIParamQuery.AddElementToList(token, tokenCards, false);
                    }
                }
                else
                {
                    if (field.GetEnemyHandCardList().Count < 9)
                    {
                        if (field.IsLatestActionField)
                        {
                            token.InitAtDrawToken(tagOwner, situation);
                        }
                        else
                        {
                            // Off the latest action field, the token's base card is wrapped in an
                            // EnemyHandVirtualCard bound to this field, and that wrapper is what
                            // gets initialized and collected.
                            var virtualToken = new EnemyHandVirtualCard(token.BaseCard, field);
                            virtualToken.InitAtDrawToken(tagOwner, situation);
                            token = virtualToken;
                        }

                        tokenCards = AIParamQuery.AddElementToList(token, tokenCards, false);
                    }
                }
            }

            situation.RegisterOwnDrewCardList(tokenCards);
        }
    }
}
