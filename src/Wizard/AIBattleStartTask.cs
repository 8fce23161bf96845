/*
 * Parses the response of the AI battle start request into a fresh Data.AIBattleStartData. The
 * constructor chooses the endpoint from Data.CurrentFormat. Parse reads the AI id and turn state
 * from the data object. SetAIBattleStartDetail then copies the self_info and oppo_info objects
 * field by field into each side's DataDictionary, substituting defaults for missing keys.
 */
namespace Wizard
{
    public class AIBattleStartTask : BaseTask
    {
        /// <summary>
        /// Rotation selects AIBattleStart; every other format, Unlimited included, selects the
        /// MyRotation endpoint.
        /// </summary>
        public AIBattleStartTask() { type = (Data.CurrentFormat == Format.Rotation)? ApiType.Type.AIBattleStart: ApiType.Type.AIBattleStartMyRotation; }

        protected override int Parse()
        {
            var res = base.Parse();
            // On a non-success code Data.AIBattleStartData is left unchanged.
            if (res != eERRCODE_SUCCESS) { return res; }

            var rData = ResponseData["data"];
            // Replaced on each successful parse so values from an earlier response cannot leak
            // into this one.
            Data.AIBattleStartData = new AIBattleStartData();
            // An absent ai_id or turnState yields -1.
            Data.AIBattleStartData.Data.AIid = rData.Keys.Contains("ai_id")? rData["ai_id"].ToInt() : -1;
            Data.AIBattleStartData.TurnState = rData.Keys.Contains("turnState")? rData["turnState"].ToInt() : -1;
            SetAIBattleStartDetail(Data.AIBattleStartData.Data.SelfInfo, rData, "self_info");
            SetAIBattleStartDetail(Data.AIBattleStartData.Data.OppoInfo, rData, "oppo_info");

            return res;
        }

        private void SetAIBattleStartDetail(AIBattleStartDetail.UserInfo info, LitJson.JsonData data, string userKey)
        {
            // When userKey is absent or maps to a null node, the method returns without adding
            // anything, so the info's dictionary gets none of these keys.
            LitJson.JsonData userData = null;
            if (data.Keys.Contains(userKey)) { userData = data[userKey]; }
            if (userData == null) { return; }
            // The two text fields keep the raw JsonData node, or a JsonData wrapping "NONE" when
            // missing, while every later entry is converted with ToInt and falls back to -1.
            info.DataDictionary.Add("country_code",  userData.Keys.Contains("country_code")? userData["country_code"] : (LitJson.JsonData)"NONE");
            info.DataDictionary.Add("userName",      userData.Keys.Contains("userName")? userData["userName"] : (LitJson.JsonData)"NONE");
            info.DataDictionary.Add("sleeveId",      userData.Keys.Contains("sleeveId")? userData["sleeveId"].ToInt() : -1);
            info.DataDictionary.Add("emblemId",      userData.Keys.Contains("emblemId")? userData["emblemId"].ToInt() : -1);
            info.DataDictionary.Add("degreeId",      userData.Keys.Contains("degreeId")? userData["degreeId"].ToInt() : -1);
            info.DataDictionary.Add("fieldId",       userData.Keys.Contains("fieldId")? userData["fieldId"].ToInt() : -1);
            info.DataDictionary.Add("isOfficial",    userData.Keys.Contains("isOfficial")? userData["isOfficial"].ToInt() : -1);
            info.DataDictionary.Add("oppoId",        userData.Keys.Contains("oppoId")? userData["oppoId"].ToInt() : -1);
            info.DataDictionary.Add("seed",          userData.Keys.Contains("seed")? userData["seed"].ToInt() : -1);
            info.DataDictionary.Add("rank",          userData.Keys.Contains("rank")? userData["rank"].ToInt() : -1);
            info.DataDictionary.Add("battlePoint",   userData.Keys.Contains("battlePoint")? userData["battlePoint"].ToInt() : -1);
            info.DataDictionary.Add("classId",       userData.Keys.Contains("classId")? userData["classId"].ToInt() : -1);
            info.DataDictionary.Add("charaId",       userData.Keys.Contains("charaId")? userData["charaId"].ToInt() : -1);
            info.DataDictionary.Add("isMasterRank",  userData.Keys.Contains("isMasterRank")? userData["isMasterRank"].ToInt() : -1);
            info.DataDictionary.Add("masterPoint",   userData.Keys.Contains("masterPoint")? userData["masterPoint"].ToInt() : -1);
        }
    }
}
