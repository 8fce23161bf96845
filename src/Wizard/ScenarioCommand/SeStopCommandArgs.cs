/*
 * Holds the arguments of a sound effect stop command: ID and optional fade-out, then the delay and
 * cancel settings.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // SEを停止するコマンドの引数クラス
    public class SeStopCommandArgs : CommandArgsBase
    {
        public string ID { get; private set; }              // SEのID
        public float? FadeOutTimeSec { get; private set; }  // FadeOutにかかる時間（秒）

        /// <summary>
        /// FadeOutTimeSec stays null when its setter does not run, which makes SeStopCommand use
        /// SeStop_FadeOutTime.
        /// </summary>
        public SeStopCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.ID = value; },
                (string value) => { this.FadeOutTimeSec = float.Parse(value); },
                (string value) => { this.SetDelayTime(value); },
                (string value) => { this.SetIsCancelDelayExec(value); },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
