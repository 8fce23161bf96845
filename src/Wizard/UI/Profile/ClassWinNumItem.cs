using UnityEngine;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// クラスごとの累計勝利数 アイテム
    /// </summary>
    public class ClassWinNumItem : MonoBehaviour
    {
        /// <summary>
        /// クラスごとの累計勝利数 ラベル
        /// </summary>
        [SerializeField]
        private UILabel _label_winNum;

        /// <summary>
        /// クラスのスプライト
        /// </summary>
        [SerializeField]
        private UISprite _sprite_class;

        /// <summary>
        /// ゲージバー
        /// </summary>
        [SerializeField]
        private UIProgressBar _bar_winNum;

        /// <summary>
        /// 累計勝利数を表示
        /// </summary>
        public void SetWinNumLabel(int num)
        {
            // Shows the raw count. The bar length is set separately by SetWinNumBar.
            _label_winNum.text = num.ToString();
        }

        /// <summary>
        /// クラスのスプライトを設定
        /// </summary>
        public void SetSprite(string spriteName)
        {
            _sprite_class.spriteName = spriteName;
        }

        /// <summary>
        /// ゲージを調整
        /// </summary>
        public void SetWinNumBar(float value)
        {
            // Expects a value from 0 to 1, already scaled against the highest win count in
            // ClassWinNumList.
            _bar_winNum.value = value;
        }
    }
}
