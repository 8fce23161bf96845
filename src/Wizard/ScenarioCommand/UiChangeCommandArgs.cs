/*
 * Holds the arguments of a UI switch command: the UI type, followed by the delay and cancel
 * settings.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // UI表示切替コマンドの引数クラス
    public class UiChangeCommandArgs : CommandArgsBase
    {
        public ScenarioFormat.DISP_UI_TYPE Type { get; private set; }    // 表示するUIのタイプ

        /// <summary>
        /// The type is an integer cast to DISP_UI_TYPE. The cast accepts values with no named
        /// member, and int.Parse throws on a non-numeric string.
        /// </summary>
        public UiChangeCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.Type = (ScenarioFormat.DISP_UI_TYPE)int.Parse(value); },
                (string value) => { this.SetDelayTime(value); },
                (string value) => { this.SetIsCancelDelayExec(value); },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
