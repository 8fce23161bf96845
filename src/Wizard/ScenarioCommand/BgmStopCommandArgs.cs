/*
 * Holds the arguments of a BGM stop command: an optional fade-out time, followed by the delay and
 * cancel settings.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // FadeOut機能付きでBGMを停止するコマンドの引数クラス
    public class BgmStopCommandArgs : CommandArgsBase
    {
        public float? FadeOutTimeSec { get; private set; }  // FadeOutにかかる時間（秒）

        /// <summary>
        /// The fade-out stays null unless its setter runs, and BgmStopCommand then falls back to
        /// its default. A non-numeric value makes float.Parse throw.
        /// </summary>
        public BgmStopCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.FadeOutTimeSec = float.Parse(value); },
                (string value) => { this.SetDelayTime(value); },
                (string value) => { this.SetIsCancelDelayExec(value); },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
