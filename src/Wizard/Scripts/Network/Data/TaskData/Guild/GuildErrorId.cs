namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    /// <summary>
    /// ギルドエラーID一覧
    /// </summary>
    public static class GuildErrorId
    {
        /// <summary>
        ///   指定したプレイヤーは、このギルドに所属していません。(ID ： 4467)
        /// </summary>
        public const int NOT_JOINING_ERROR_ID = 4467; 
        
        /// <summary>
        /// 指定したプレイヤーはすでに招待を取り消しています。(ID ： 4475)
        /// </summary>
        public const int ALREADY_CANCEL_INVITE_ERROR_ID = 4475;
        
        /// <summary>
        /// 指定したプレイヤーはすでに参加申請を取り消しています。(ID ： 4470)
        /// </summary>
        public const int ALREADY_CANCEL_JOIN_REQUEST_ERROR_ID = 4470;
        
        /// <summary>
        /// 指定したプレイヤーはすでに招待を拒否しています。(ID ： 4475)
        /// </summary>
        public const int ALREADY_REJECT_INVITED_ERROR_ID = 4475;
        
        /// <summary>
        /// 指定したプレイヤーはすでに参加申請を拒否しています。(ID ： 4469)
        /// </summary>
        public const int ALREADY_REJECT_JOIN_REQUEST_ERROR_ID = 4469;
        
        /// <summary>
        /// リーダー、サブリーダー以外は招待できません。(ID ： 4468)
        /// </summary>
        public const int NOT_SUBLEADER_INVITE_ERROR_ID = 4468;
        
        /// <summary>
        /// すでにギルドから脱退済みです。(ID ： 4453)
        /// </summary>
        public const int ALREADY_LEAVE_GUILD_INVITE_ERROR_ID = 4453;
    }
}
