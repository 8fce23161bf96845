/*
 * Holds the arguments of a BGM cross-fade command. They are parsed from strings by a fixed-order
 * list of setters passed to SetArgs: ID, start time, fade-out time and fade-in time, then the
 * delay and cancel settings.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // BGMを徐々に変化させて再生するコマンドの引数クラス
    public class BgmCrossFadeCommandArgs : CommandArgsBase
    {
        public string ID { get; private set; }              // BGMのID
        public float StartTimeSec { get; private set; }     // 開始時間（秒）
        public float? FadeOutTimeSec { get; private set; }  // FadeOutにかかる時間（秒）
        public float? FadeInTimeSec { get; private set; }   // FadeInにかかる時間（秒）

        /// <summary>
        /// Each setter parses one string, and float.Parse throws FormatException on a non-numeric
        /// value. The two fade times are nullable and stay null when their setter is not called,
        /// unlike StartTimeSec, which defaults to 0.
        /// </summary>
        public BgmCrossFadeCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.ID = value; },
                (string value) => { this.StartTimeSec = float.Parse(value); },
                (string value) => { this.FadeOutTimeSec = float.Parse(value); },
                (string value) => { this.FadeInTimeSec = float.Parse(value); },
                (string value) => { this.SetDelayTime(value); },
                (string value) => { this.SetIsCancelDelayExec(value); },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
