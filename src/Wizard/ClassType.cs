namespace Wizard
{
    /// <summary>
    /// クラスタイプ。
    /// </summary>
    public enum ClassType
    {
        /// <summary>
        /// None is first, so an unset ClassType reads as None.
        /// </summary>
        None,       // それ以外。
        MainClass,  // メインクラスタイプ。
        SubClass,   // サブクラスタイプ。
    }
}
