/*
 * Holds the arguments of a sound effect play command: ID, start time and fade-in, then the delay
 * and cancel settings.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // FadeIn機能付きでSEを再生するコマンドの引数クラス
    public class SePlayCommandArgs : CommandArgsBase
    {
        public string ID { get; private set; }              // SEのID
        public float StartTimeSec { get; private set; }     // 開始時間（秒）
        public float FadeInTimeSec { get; private set; }   // FadeInにかかる時間（秒）

        /// <summary>
        /// FadeInTimeSec is a plain float, so a missing value leaves 0 rather than null. Each
        /// numeric field comes from float.Parse, which throws on a non-numeric string.
        /// </summary>
        public SePlayCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.ID = value; },
                (string value) => { this.StartTimeSec = float.Parse(value); },
                (string value) => { this.FadeInTimeSec = float.Parse(value); },
                (string value) => { this.SetDelayTime(value); },
                (string value) => { this.SetIsCancelDelayExec(value); },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
