/*
 * Reads the special-title check response and decides which title id the data manager exposes for
 * display. After a successful base parse the stored id is reset. It is then replaced by the
 * response's title_image_id when that id is "0" or "1", or when the title's asset bundle is
 * available locally.
 */
namespace Wizard
{
    /// <summary>
    /// 特殊称号
    /// </summary>
    public class CheckSpecialTitleTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CheckSpecialTitleTask()
        {
            type = ApiType.Type.CheckSpecialTitle;
        }

        /// <summary>
        /// 所持称号取得
        /// </summary>
        public int ParseTitleCheckData()
        {
            int ret = base.Parse();

            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            LitJson.JsonData titleCheckData = ResponseData["data"];
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

            string titleId = "0";
            // The reset comes first, so a missing key or a title whose bundle is not available
            // leaves "0". For example, an id of "25" without its bundle keeps TitleId at "0".
            dataMgr.TitleId = "0";

            if (titleCheckData.Keys.Contains("title_image_id"))
            {
                titleId = titleCheckData["title_image_id"].ToString();
            }

            if (titleId != "0" && titleId != "1")
            {
                // DL されている称号のみ、表示を行う
                if (SpecialTitleAssetBundle.IsAvailableTitleAssetBundle(titleId))
                {
                    dataMgr.TitleId = titleId;
                }
            }
            else
            {
                dataMgr.TitleId = titleId;
            }

            return ret;
        }
    }
}
