using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// What the home screen shows behind the menus: the deck's leader (default), one chosen
    /// background, or one drawn at random from a list. Read from user_mypage_setting.
    /// </summary>
    public class MyPageBGInfo
    {
        public MyPageDetail.BGType BGType { get; private set; } = MyPageDetail.BGType.DefaultBG;
        public string Id { get; private set; } = string.Empty;
        public List<string> RandomIdList { get; private set; } = new List<string>();

        public MyPageBGInfo()
        {
        }

        /// <summary>Reads bg_type, bg_id and random_bg_id_list.</summary>
        public MyPageBGInfo(JsonData setting)
        {
            if (setting == null || !setting.IsObject)
            {
                return;
            }
            if (setting.ContainsKey("bg_type"))
            {
                BGType = (MyPageDetail.BGType)setting["bg_type"].ToInt();
            }
            if (setting.ContainsKey("bg_id") && setting["bg_id"] != null)
            {
                Id = setting["bg_id"].ToString();
            }
            JsonData list;
            if (setting.TryGetValue("random_bg_id_list", out list) && list != null && list.IsArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    RandomIdList.Add(list[i].ToString());
                }
            }
        }
    }
}
