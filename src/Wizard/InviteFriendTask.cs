/*
 * Sends an invitation to a friend for a room. SetParameter stores the friend's id, the room rule
 * and the room id in one param object, and Parse only runs the base parse.
 */
using System;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// フレンド対戦画面 対戦相手選択ボタン 対戦相手一覧のユーザを選択して招待通知をする タスククラス
    /// </summary>
    public class InviteFriendTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InviteFriendTask()
        {
            type = ApiType.Type.InviteFriend;
        }

        /// <summary>
        /// パラメータ指定
        /// </summary>
        public void SetParameter(int friendViewerId, int roomRule, string roomId)
        {
            var param =  new InviteFriendTaskParam();
            param.friend_viewer_id = friendViewerId;
            // The roomRule argument is sent in the param's room_type field.
            param.room_type = roomRule;
            param.room_id = roomId;
            this.Params = param;
        }
        
        /// <summary>
        /// 受信データ解析
        /// </summary>
        protected override int Parse()
        {
            return base.Parse();
        }

        public class InviteFriendTaskParam : BaseParam
        {
            public int friend_viewer_id;
            public int room_type;
            public string room_id;
        }
    }
}
