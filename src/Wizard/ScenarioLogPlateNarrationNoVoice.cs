namespace Wizard
{
    /// <summary>
    /// ボイスが無いナレーションのシナリオログのプレート
    /// </summary>
    public class ScenarioLogPlateNarrationNoVoice : ScenarioLogPlateBase
    {
        /// <summary> ナレーションのテキストの表示に使うラベル </summary>
        [UnityEngine.SerializeField] UILabel _narrationLabel;


        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="narration">ナレーションのテキスト</param>
        public void Init(string narration)
        {
            // Text only; this plate has no name or voice button.
            _narrationLabel.SetWrapText(narration);
        }
    }
}
