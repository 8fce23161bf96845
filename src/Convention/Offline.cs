namespace Convention
{
    /// <summary>
    /// All members are static and hold process-wide state that lasts until OnSoftwareReset.
    /// </summary>
    public class Offline
    {
        // このクラスのパブリックメンバーは必ず static で宣言する。
        // MonoBehavior から参照しているので、インスタンス化しない生成法をとっています。
        
        
        /// <summary>
        /// CN 保証枚数
        /// </summary>
        public const int CARD_NUMBER_OF_POSSESSION = 3;

        /// <summary>
        /// コンベンションモードなのかを知るプロパティ true : コンベンションモード
        /// </summary>
        public static bool IsConventionMode { get; set; } = false;
        
        /// <summary>
        /// 再起動時に実行する必要がある項目が実装された時知らせるための宣言
        /// 実行する必要がある項目を関数にして実装し、 OnOffline 時実行すること
        /// </summary>
        public static void OnSoftwareReset()
        {
            // Only the mode flag is reset here; any other state that needs clearing on restart
            // must be added to this method.
            IsConventionMode = false;
        }
    }
}
