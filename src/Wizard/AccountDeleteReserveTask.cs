using System;
using Cute;
using DeckBuilder;
// using Server.Shadowverse.NetworkResponseData.TabooCard; (no such namespace in the project)
// using Server.Shadowverse.NetworkResponseData.PlayerStory; (no such namespace in the project)

namespace Wizard
{
    /// <summary>
    /// This task sends no parameters, and its response goes through the base parse only.
    /// </summary>
    public class AccountDeleteReserveTask : BaseTask
    {
        public AccountDeleteReserveTask()
        {
            type = ApiType.Type.AccountDeleteReserve;
        }
     }
}
