/*
 * On success, sets GameMgr's admin flags from a watch reply and then sets the battle card master
 * id from the required card_master_id. A true is_admin sets both flags. Otherwise HasAuthAdmin is
 * cleared, and IsAdmin is true only when both open-hand flags are present and equal 1.
 */
using LitJson;

namespace Wizard
{
    public class RoomDoWatchTaskBase : BaseTask
    {
        public RoomDoWatchTaskBase()
        {
        }

        protected override int Parse()
        {
            int ret = base.Parse();

            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            var data = ResponseData["data"];
            bool is_admin = false;
            if (data.Keys.Contains("is_admin"))
            {
                is_admin = data["is_admin"].ToBoolean();
            }

            if (is_admin)
            {
                GameMgr.GetIns().IsAdmin = true;
                GameMgr.GetIns().HasAuthAdmin = true;
            }
            else
            {
                GameMgr.GetIns().HasAuthAdmin = false;
                if (data.Keys.Contains("is_open_hand_owner") && data.Keys.Contains("is_open_hand_guest"))
                { 
                    var isOpenHandOwner = data["is_open_hand_owner"].ToInt();
                    var isOpenHandGuest = data["is_open_hand_guest"].ToInt();

                    // For example, owner 1 and guest 0 give false, while owner 1 and guest 1 give
                    // true.
                    GameMgr.GetIns().IsAdmin = isOpenHandOwner == 1 && isOpenHandGuest == 1;
                }
                else
                {
                    GameMgr.GetIns().IsAdmin = false;
                }
            }
            
            
            CardMaster.SetBattleCardMasterId(data["card_master_id"].ToInt());

            return ret;
        }
    }
}
