/*
 * Requests grand master point rankings for either the default or the crossover format, and the
 * constructor picks the API type. Parse writes each returned period entry into the shared user
 * rank data, indexed by format. It also sets a static availability flag: false when the data
 * object is empty, and true once the loop has finished.
 */
using LitJson;
using ApiFormat = Wizard.Format;

namespace Wizard
{
    public class GetGrandMasterTask : BaseTask
    {
        public enum FormatType
        {
            Default,
            Crossover,
            // The names MasterMenu uses.
            Cross = Crossover,
            /// <summary>
            /// Like Cross above, BB shares the numeric value of its target, so the constructor's
            /// switch treats it as Default without a separate case.
            /// </summary>
            BB = Default,
        }

        public GetGrandMasterTask(FormatType formatType)
        {
            switch (formatType)
            {
            case FormatType.Default:
                type = ApiType.Type.GrandMaster;
                break;
                
            case FormatType.Crossover:
                type = ApiType.Type.CrossoverGrandMaster;
                break;

            // Reached only for values cast outside the enum; it logs the value and falls back to
            // the default ranking API.
            default:
                UnityEngine.Debug.LogError("invalid format type : " + formatType);
                type = ApiType.Type.GrandMaster;
                break;
            }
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

            if (data.Count == 0) {
                UserRank.IsGrandMasterAvailability = false;
                return ret;
            }

            JsonData gdmasterJson =data["user_period_master_point"];

            // Keys must be integer strings; a non-numeric key is logged and skipped while the
            // remaining keys are still processed.
            foreach (string key in gdmasterJson.Keys)
            {
                int modulus;
                if (int.TryParse(key, out modulus) == false)
                {
                    UnityEngine.Debug.LogError("invalid key : " + key);
                    continue;
                }

                ApiFormat apiFormat = Data.ParseApiFormat(modulus);

                JsonData rankList = gdmasterJson[key];
                for (int j = 0; j < rankList.Count; j++)
                {
                    JsonData rankElement = rankList[j];

                    // Entry j fills slot j of the existing arrays, so each array must be at least
                    // as long as the list. When an entry has no rank, rankId is set to 0.
                    UserRank.GrandMasterData grandMasterData = Data.Load.data._userRank[(int)apiFormat].grandMasterData;
                    grandMasterData.id[j] = rankElement["ranking_period_id"].ToInt();
                    grandMasterData.periodNum[j] = rankElement["ranking_period_num"].ToInt();
                    grandMasterData.masterPoint[j] = rankElement["master_point"].ToInt();
                    grandMasterData.rankId[j] = rankElement.Keys.Contains("rank") ? rankElement["rank"].ToInt() : 0;
                }
            }

            UserRank.IsGrandMasterAvailability = true;

            return ret;
        }
    }
}
