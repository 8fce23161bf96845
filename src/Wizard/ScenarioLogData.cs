using System;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// シナリオログのデータ
    /// </summary>
    public class ScenarioLogData
    {
        /// <summary>
        /// シナリオログの種類
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// Default for data that no setter has touched yet. The log UI skips entries of this
            /// type.
            /// </summary>
            Unknown,
            /// <summary> メッセージ </summary>
            Message,
            /// <summary> 選択肢 </summary>
            Choices,
            /// <summary> ナレーション(ボイス有り) </summary>
            NarrationWithVoice,
            /// <summary> ナレーション(ボイス無し) </summary>
            NarrationNoVoice,
        }

        /// <summary> シナリオの項目呼び出し名 </summary>
        public string TextId { get; private set; }

        /// <summary> シナリオの種類 </summary>
        public LogType Type { get; private set; }

        /// <summary> メッセージの発言者 </summary>
        public string Name { get; private set; }

        /// <summary> メッセージの発言内容 </summary>
        public string Message { get; private set; }

        /// <summary> メッセージの発言のボイスを再生するボタンを押された時に呼ばれるコールバック </summary>
        public Action VoicePlayButtonClickCallback { get; private set; }

        /// <summary> 選択肢の選択項目のリスト </summary>
        public IReadOnlyList<string> ChoiceTextList { get; private set; }

        /// <summary> 選択肢の選択項目のリストで、選んだ番号 </summary>
        public int ChosenIndex { get; private set; }
        public string Narration { get; private set; }


        /// <summary>
        /// Does not change Type, so a name set alone leaves the entry Unknown.
        /// </summary>
        public void SetName(string name)
        {
            Name = name;
        }


        /// <summary>
        /// メッセージを設定する
        /// </summary>
        /// <param name="textId">シナリオの項目呼び出し名</param>
        /// <param name="message">発言内容</param>
        public void SetMessage(string textId, string message)
        {
            Type = LogType.Message;
            TextId = textId;
            Message = message;
        }


        /// <summary>
        /// メッセージの発言のボイスの再生ボタンを押された時のコールバックを設定する
        /// </summary>
        /// <param name="callback">押された時に呼ばれるコールバック</param>
        public void SetVoicePlayButtonClickCallback(Action callback)
        {
            VoicePlayButtonClickCallback = callback;
        }


        /// <summary>
        /// 選択肢を設定する
        /// </summary>
        /// <param name="textId">シナリオの項目呼び出し名</param>
        /// <param name="choiceTextList">選択項目のリスト</param>
        /// <param name="chosenIndex">選択した項目のインデックス</param>
        public void SetChoices(string textId, IReadOnlyList<string> choiceTextList, int chosenIndex)
        {
            Type = LogType.Choices;
            TextId = textId;
            ChoiceTextList = choiceTextList;
            ChosenIndex = chosenIndex;
        }


        /// <summary>
        /// ナレーションを設定する
        /// </summary>
        /// <param name="textId">シナリオの項目呼び出し名</param>
        /// <param name="narration">ナレーション文</param>
        /// <param name="voicePlayButtonClickCallback">ボイス再生ボタンが押された時のコールバック</param>
        public void SetNarration(string textId, string narration, Action voicePlayButtonClickCallback)
        {
            // The type is chosen by whether a callback is given: with one, the narration goes on a
            // message plate with a voice button.
            TextId = textId;

            bool hasVoiceButton = voicePlayButtonClickCallback != null;
            Type = hasVoiceButton ? LogType.NarrationWithVoice : LogType.NarrationNoVoice;

            Narration = narration;
            SetVoicePlayButtonClickCallback(voicePlayButtonClickCallback);
        }
    }
}
