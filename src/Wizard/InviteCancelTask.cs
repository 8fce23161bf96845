/*
 * Sends the notice that an invitation was declined. SetParameter packs the ids of the receiving
 * and the inviting user into one param object, and Parse only runs the base parse, so the response
 * stores nothing.
 */
using System;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// フレンド対戦画面 招待キャンセル通知 受け取り側が招待辞退時にキャンセル通知をする タスククラス
    /// </summary>
    public class InviteCancelTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InviteCancelTask()
        {
            type = ApiType.Type.InviteCancel;
        }

        /// <summary>
        /// パラメータ指定
        /// </summary>
        /// <param name="receiveViewerId">招待を受け取ったユーザのviewer_id</param>
        /// <param name="inviteViewerId">招待を送ってきたユーザのviewer_id</param>
        public void SetParameter(int receiveViewerId, int inviteViewerId)
        {
            var param =  new InviteCancelTaskParam();
            // The receiver is the user declining and the inviter the one who sent the invitation;
            // the two fields must not be swapped.
            param.receive_viewer_id = receiveViewerId;
            param.invite_viewer_id = inviteViewerId;
            this.Params = param;
        }
        
        /// <summary>
        /// 受信データ解析
        /// </summary>
        protected override int Parse()
        {
            return base.Parse();
        }

        public class InviteCancelTaskParam : BaseParam
        {
            public int receive_viewer_id;
            public int invite_viewer_id;
        }
    }
}
