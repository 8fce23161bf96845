/*
 * Loads profile data. It stores the rank-match total win count and pushes each qualifying class
 * entry in user_class_list into the game's per-class parameters.
 */
using LitJson;

namespace Wizard
{
    /// <summary>
    /// プロフィール用通信クラス
    /// </summary>
    public class ProfileTask : BaseTask
    {
        public int TotalWinCount { get; private set; }

        public ProfileTask()
        {
            type = ApiType.Type.Profile;
        }

        /// <summary>
        /// パース用関数
        /// </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;

            JsonData data = ResponseData["data"];

            // Set before the class loop, so the total is available even when no class entry
            // matches.
            TotalWinCount = data["user_rank_match_total_win"].ToInt();

            JsonData classData = data["user_class_list"];
            for (int i = 0; i < classData.Count; ++i)
            {
                JsonData classElement = classData[i];
                int classId = classElement["class_id"].ToInt();

                // Only class ids 1 to 8 inclusive are applied; for example, id 0 or id 9 is
                // skipped without any log.
                if (1 <= classId && 9 > classId)
                {
                    GameMgr.GetIns().GetDataMgr().GetClassPrm(classId).SetParamWithUserClassJson(classElement);
                }
            }

            return ret;
        }
    }
}
