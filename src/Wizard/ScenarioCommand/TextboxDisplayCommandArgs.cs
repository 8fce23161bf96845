/*
 * Holds the arguments of a message window display command: a show flag, followed by the delay and
 * cancel settings.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // メッセージボックスの表示・非表示を変更するコマンドの引数クラス
    public class TextboxDisplayCommandArgs : CommandArgsBase
    {
        public ScenarioFormat.SHOW IsDisplay { get; private set; }    // 表示ON・OFF切り替え

        /// <summary>
        /// The flag is parsed as an integer and cast to SHOW. The cast accepts any integer, and
        /// int.Parse throws on a non-numeric string.
        /// </summary>
        public TextboxDisplayCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.IsDisplay = (ScenarioFormat.SHOW)int.Parse(value); },
                (string value) => { this.SetDelayTime(value); },
                (string value) => { this.SetIsCancelDelayExec(value); },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
