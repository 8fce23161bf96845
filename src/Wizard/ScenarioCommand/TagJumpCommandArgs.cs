/*
 * Holds the single argument of a tag jump, the target tag. Unlike most command arguments here, it
 * has no delay or cancel setting.
 */
using System;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    // 指定のTagに移動するコマンドの引数クラス
    public class TagJumpCommandArgs : CommandArgsBase
    {
        public string Tag { get; private set; }   // 移動先のタグ

        public TagJumpCommandArgs(Dictionary<int, string> argDatas)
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
