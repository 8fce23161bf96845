using System;
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオログのメッセージのプレート
    /// </summary>
    public class ScenarioLogPlateMessage : ScenarioLogPlateBase
    {
        /// <summary> 発言者の名前のテキストの表示に使うラベル </summary>
        [SerializeField] UILabel _nameLabel;
        /// <summary> 発言内容のテキストの表示に使うラベル </summary>
        [SerializeField] UILabel _messageLabel;
        /// <summary> 発言のボイスを再生するボタンのオブジェクト </summary>
        [SerializeField] GameObject _voicePlayButton;


        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="name">発言者の名前</param>
        /// <param name="message">発言内容</param>
        /// <param name="voicePlayButtonClickCallback">発言のボイス再生ボタンを押された時に呼ばれるコールバック</param>
        public void Init(string name, string message, Action voicePlayButtonClickCallback)
        {
            _nameLabel.text = name;
            _messageLabel.SetWrapText(message);
            // With a null callback the button is hidden, and the handler stays harmless because it
            // calls through Call.
            _voicePlayButton.SetActive(voicePlayButtonClickCallback != null);
            UIEventListener.Get(_voicePlayButton).onClick = (g) => { voicePlayButtonClickCallback.Call(); };
        }
    }
}
