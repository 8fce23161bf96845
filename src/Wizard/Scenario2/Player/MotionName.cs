using UnityEngine ;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Spineアニメーションの名前を管理する
    /// </summary>
    public class MotionName
    {
        /// <summary>
        /// キャラクターを消す動作を行うもの
        /// </summary>
        public static readonly string FADEOUT_KEYWORD = "FADEOUT";

        /// <summary>
        /// アニメーション無し
        /// </summary>
        public static readonly string NONE = "NONE";
    }
}
