namespace Wizard
{
    /// <summary>
    /// DRAG_DEGREE is an angle in degrees (70 here), not a drag distance.
    /// </summary>
    public static class MultiImageListSelectDefine
    {
        /// <summary>
        /// ページ移動に掛かる時間
        /// </summary>
        public const float MOVE_PAGE_DURATION = 0.2f;

        /// <summary>
        /// ページ同士の間隔
        /// </summary>
        public const float PAGE_INTERVAL = 1400f;

        /// <summary>
        /// どれ位動かしたら切り替えるか(角度で指定)
        /// </summary>
        public const float DRAG_DEGREE = 70f;
    }
}
