/*
 * Updates the settings for receiving invitations and friend requests. SetParameter turns four
 * booleans into 0/1 integer fields of one param object assigned to Params, and Parse adds nothing
 * to the base parse.
 */
using System;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// フレンド対戦画面 設定変更(チケット一覧画面内) フレンドから招待を受けるか受けないかを切り替え変更する タスククラス
    /// </summary>
    public class InviteConfigUpdateTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InviteConfigUpdateTask()
        {
            type = ApiType.Type.InviteConfigUpdate;
        }
        /// <summary>
        /// パラメータ指定
        /// </summary>
        /// <param name="receiveInvite">全ての招待を受け取る設定, true: 全て受け取る, false: 全て受け取らない</param>
        public void SetParameter(bool receiveInvite, bool receiveInviteInBattle, bool receiveInviteInOffline, bool receiveFriendApply)
        {
            var param = new InviteConfigUpdateTaskParam();
            // Each flag maps true to 1 and false to 0; e.g. (true, false, true, false) sends 1, 0,
            // 1, 0 for receive_invitation, receive_invitation_in_battle,
            // receive_invitation_in_offline and receive_friend_apply.
            param.receive_invitation = receiveInvite ? 1 : 0;
            param.receive_invitation_in_battle = receiveInviteInBattle ? 1 : 0;
            param.receive_invitation_in_offline = receiveInviteInOffline ? 1 : 0;
            param.receive_friend_apply = receiveFriendApply ? 1 : 0;
            
            Params = param;
        }
        
        /// <summary>
        /// 受信データ解析
        /// </summary>
        protected override int Parse()
        {
            return base.Parse();
        }
        
        public class InviteConfigUpdateTaskParam : BaseParam
        {
            public int receive_invitation;
            public int receive_invitation_in_battle;
            public int receive_invitation_in_offline;
            public int receive_friend_apply;
        }
    }
}
