namespace Wizard
{
    /// <summary>
    /// バトルパスの種類
    /// </summary>
    public enum BattlePassType
    {
        /// <summary>
        /// 通常バトルパス
        /// </summary>
        Normal,
        /// <summary>
        /// プレミアムバトルパス
        /// </summary>
        Premium,
    }
}
