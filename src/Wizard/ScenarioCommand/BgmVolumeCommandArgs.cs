/*
 * Holds the arguments of a BGM volume command: the volume, followed by the delay and cancel
 * settings.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // BGMの音量を変化させるコマンドの引数クラス
    public class BgmVolumeCommandArgs : CommandArgsBase
    {
        public float Volume { get; private set; }  // 音量

        /// <summary>
        /// The volume is not range-checked here; whatever float.Parse returns is passed on, and a
        /// non-numeric string throws.
        /// </summary>
        public BgmVolumeCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.Volume = float.Parse(value); },
                (string value) => { this.SetDelayTime(value); },
                (string value) => { this.SetIsCancelDelayExec(value); },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
