/*
 * Accepts a friend's invitation. SetParameter stores the inviting viewer's id, and on success
 * Parse writes the room id and a BattleParameter into the shared Data.InviteFriendBattle state for
 * later use.
 */
using System;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// フレンド招待ウィンドウ 招待を受けるボタン 招待を受ける対戦部屋情報を取得する タスククラス
    /// </summary>
    public class InviteAcceptTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InviteAcceptTask()
        {
            type = ApiType.Type.InviteAccept;
        }
        /// <summary>
        /// パラメータ指定
        /// </summary>
        /// <param name="friendViewerId">フレンドのviewer_id	int	フレンドおよび、招待を送ってきてるユーザのviewer_id</param>
        public void SetParameter(int friendViewerId)
        {
            var param =  new InviteAcceptTaskParam();
            param.friend_viewer_id = friendViewerId;
            this.Params = param;
        }
        
        /// <summary>
        /// 受信データ解析
        /// </summary>
        protected override int Parse()
        {
            var result = base.Parse();
            if(result != ReturnCodeDef.Success)
            {
                // On a failed result Data.InviteFriendBattle is left unchanged.
                return result;
            }
            
            var data = ResponseData["data"];
            Data.InviteFriendBattle.RoomId = data["room_id"].ToString();
            // The whole data object, the same one that carries room_id, is handed to
            // JsonToBattleParameter.
            Data.InviteFriendBattle.BattleParameterInstance = BattleParameter.JsonToBattleParameter(data);
            
            return result;
        }

        public class InviteAcceptTaskParam : BaseParam
        {
            public int friend_viewer_id;
        }
    }
}
