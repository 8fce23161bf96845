/*
 * Holds the arguments of a voice command: the voice ID, followed by the delay and cancel settings.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // ボイスを再生するコマンドの引数クラス
    public class VoiceCommandArgs : CommandArgsBase
    {
        public string ID { get; private set; }              // ボイスのID

        /// <summary>
        /// ID stays null when its setter does not run, and VoiceCommand then neither plays a voice
        /// nor gives the log a replay callback.
        /// </summary>
        public VoiceCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.ID = value; },
                (string value) => { this.SetDelayTime(value); },
                (string value) => { this.SetIsCancelDelayExec(value); },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
