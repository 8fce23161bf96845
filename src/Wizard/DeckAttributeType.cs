namespace Wizard
{
    /// <summary>
    /// 自分のデッキ属性
    /// </summary>
    public enum DeckAttributeType
    {
        /// <summary>
        /// 不正な値
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// カスタムデッキ
        /// </summary>
        CustomDeck = 1,
        /// <summary>
        /// ビルドデッキ（生成したデッキ）
        /// </summary>
        BuildDeck = 2,
        /// <summary>
        /// 試練デッキ
        /// </summary>
        TrialDeck = 3,
        /// <summary>
        /// デフォルトデッキ
        /// </summary>
        DefaultDeck = 4,
        /// <summary>
        /// お試しデッキ
        /// </summary>
        SampleDeck = 5,
        /// <summary>
        /// クエスト隠しボスのデッキ
        /// </summary>
        QuestSecretBoss = 6,
        /// <summary>
        /// その他
        /// </summary>
        Other = 7,
    }
}
