/*
 * Holds one scenario choice as immutable values set once in the constructor: its id, display text,
 * whether it was picked before, and the action to run when it is chosen.
 */
using System;

namespace Wizard
{
    /// <summary>
    /// シナリオ選択肢のデータ
    /// </summary>
    public class ScenarioChoiceData
    {
        /// <summary>選択肢番号</summary>
        public string TextId { get; }

        /// <summary>選択肢のテキスト</summary>
        public string Text { get; }

        /// <summary>選ばれた時のコールバック</summary>
        public Action ChooseCallback { get; }

        /// <summary>過去に選んだ項目か</summary>
        public bool IsChosenPast { get; }


        /// <summary>
        /// Stores the arguments exactly as given, so null text or a null callback is kept as null.
        /// </summary>
        public ScenarioChoiceData(string textId, string text, bool isChosenPast, Action chooseCallback)
        {
            TextId = textId;
            Text = text;
            IsChosenPast = isChosenPast;
            ChooseCallback = chooseCallback;
        }
    }
}
