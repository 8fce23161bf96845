/*
 * Shared parsing for tasks that enter a battle room. Parse reads result_reason first. Only when it
 * is 0 does it fill the opponent's profile fields, guild relations, battle parameters, node server
 * URL and feature flags from the data object. It then records battle_id whenever one is present.
 * Subclasses call this Parse first and read their own room fields afterwards.
 */
using Wizard;
// using Wizard.Deck; (no such namespace in the project)
// using Wizard.Scripts.Network.Data.Message.StaticData; (no such namespace in the project)

namespace Wizard
{
    public class BaseRoomBattleEnterRoomTask : BaseTask
    {
        public int HighFormatRank { get; private set;}
        public int result_reason;
        public int battlePoint;
        public int degreeId;
        public long emblemId;
        public string countryCode;
        public int rank;
        public string userName;
        public int viewerId;
        public bool isFriend;
        public bool IsOfficialUser { get; set; }
        public BattleParameter BattleParameterInstance { get; private set; }
        public bool IsEnableInviteGuild { get; private set; }
        public bool IsSameGuildMember { get; private set; }
        public bool IsJoinGuildOpponent { get; private set; }
        public bool IsJoinGuildOwn { get; private set; }
        public string node_server_url;
        public bool CanUseNonPossessionCard { get; set; }

        public string BattleID { get; private set; }

        /// <summary>
        /// Takes the whole response, not its data object. An id of 0 or less means no guild: own 12
        /// and opponent 12 gives same-guild true, while own 0 and opponent 0 gives false even
        /// though the ids match.
        /// </summary>
        public static void GetGuildResponse(LitJson.JsonData response, out bool isSameGuild, out bool isOpponentJoinGuild, out bool isOwnJoinGuild)
        {
            int own_guild_id = response["data"]["guild_id"].ToInt();
            int oppo_guild_id = response["data"]["oppo_guild_id"].ToInt();
            isSameGuild = own_guild_id > 0 && own_guild_id == oppo_guild_id;
            isOpponentJoinGuild = oppo_guild_id > 0;
            isOwnJoinGuild = own_guild_id > 0;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            var responseData = ResponseData["data"];
            result_reason = responseData["result_reason"].ToInt();

            LitJson.JsonData battleId;
            // Any nonzero result_reason leaves the opponent fields and flags at whatever this
            // instance already held.
            if (result_reason == 0)
            {
                isFriend = (responseData["is_friend"].ToInt() == 1);

                bool isSameGuild, isOpponentJoinGuild, isOwnJoinGuild;
                GetGuildResponse(this.ResponseData, out isSameGuild, out isOpponentJoinGuild, out isOwnJoinGuild);
                IsSameGuildMember = isSameGuild;
                IsJoinGuildOpponent = isOpponentJoinGuild;
                IsJoinGuildOwn = isOwnJoinGuild;

                LitJson.JsonData oppoInfo = responseData["oppo_info"];
                // viewerId is filled from the opponent's oppoId.
                viewerId = oppoInfo["oppoId"].ToInt();
                battlePoint = oppoInfo["battlePoint"].ToInt();
                degreeId = oppoInfo["degreeId"].ToInt();
                emblemId = oppoInfo["emblemId"].ToLong();
                countryCode = oppoInfo["country_code"].ToString();
                rank = oppoInfo["rank"].ToInt();
                HighFormatRank = oppoInfo["max_rank"].ToInt();
                userName = oppoInfo["userName"].ToString();
                // Only the value 1 counts as official; anything else is false.
                IsOfficialUser = (oppoInfo["isOfficial"].ToInt() == 1);
                BattleParameterInstance = BattleParameter.JsonToBattleParameter(responseData);
                node_server_url = responseData["node_server_url"].ToString();

                // Both flags default to false when the key is missing.
                IsEnableInviteGuild = responseData.GetValueOrDefault("is_invitation_user", false);
                CanUseNonPossessionCard = responseData.GetValueOrDefault("is_enabled_all_card", false);

            }
            // Runs regardless of result_reason, so a battle id sent with a refusal is still
            // recorded in Data.LastRoomBattleId.
            if (responseData.TryGetValue("battle_id", out battleId))
            {
                BattleID = battleId.ToString();
                Wizard.Data.LastRoomBattleId = BattleID;
            }

            return ret;
        }
    }
}
