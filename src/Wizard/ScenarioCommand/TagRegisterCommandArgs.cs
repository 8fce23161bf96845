/*
 * Holds the single argument of a tag registration: the tag string, taken as given with no parsing.
 * There is no delay or cancel setting.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // 一連の実行中の位置（最新に実行したコマンドのタグ）を登録するコマンドの引数クラス
    public class TagRegisterCommandArgs : CommandArgsBase
    {
        public string Tag { get; private set; }   // タグ

        public TagRegisterCommandArgs(Dictionary<int, string> argDatas)
        {
            // 設定するメンバ変数の数に合わせて引数配列のサイズを調整する
            Action<string>[] args = new Action<string>[]
            {
                (string value) => { this.Tag = value; },
            };

            // メンバ変数への対応付け
            this.SetArgs(args, argDatas);
        }
    }
}
