/*
 * One scenario script line as the player runs it, exposed only through getters: timing and skip
 * settings, tag-based jumps, the resources it needs and whether they are loaded, and the message,
 * choice and log data shown for it. Execute then runs the line either normally or skipped.
 */
using System;
using System.Collections.Generic;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    public interface ICommand
    {
        int Index { get; }                   // コマンドの行番号

        float ExecutionDelayTime { get; }    // 実行指示から表示されるまで時間
        bool IsCancelDelayExecution { get; } // スキップ時に実行指示から表示されるまで時間をなしにするかどうか

        // コマンドのデータ部分
        bool IsNull { get; }
        /// <summary>
        /// This is the only settable member of the interface, so code running the command can
        /// record that it has finished.
        /// </summary>
        bool IsEnd { get; set; }

        // コマンドのタグ
        string Tag { get; } // コマンドのタグ

        // コマンドのジャンプ先のタグ
        string JumpDestinationTag { get; } // ジャンプ先のタグ

        // コマンドの遷移待機時間
        float TransitionWaitTime { get; }

        // コマンドの追加余韻時間
        float AdditionalReverberationTime { get; }

        // コマンドの強制スキップ終了指定
        SkipEndTiming SkipEndTiming { get; }

        // コマンドのリソース
        List<IResourceHandle> ResourceHandles { get; }

        // リソース読み込み時に実行
        Action OnLoadResource { get; }

        // リソース読み込みが完了しているか
        bool IsLoadedResource { get; }

        bool CanExecute { get; } // 実行してよいか

        // コマンドで持つデータ
        IMessageWindowData MessageWindowData { get; }     // メッセージウィンドウ表示データ
        string MessageTextId { get; } // テキスト行
        string MessageCharacterId { get; }

        // 選択肢
        ChoiceData ChoiceData { get; } // 選択肢のデータ

        // メッセージログの情報
        IMessageLogData MessageLogData { get; }           // メッセージログ表示データ
        string MessageLogVoiceId { get; }

        // 選択肢ログテキスト
        string ChoiceLogText { get; }

        // コマンド実行
        void Execute(bool isSkip);
    }
}
