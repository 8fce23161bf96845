/*
 * Plays a voice line and registers a replay callback for the message log. Playback is skipped
 * while skipping, but the log callback is set in every mode, so the log entry can still replay the
 * voice later.
 */
using System;

namespace Wizard.ScenarioCommand
{
    // ボイスを再生するコマンド
    public class VoiceCommand : CommandBase
    {
        public VoiceCommandArgs Args { get; }    // 引数

        public VoiceCommand(CommandCtorParam param) : base(param, typeof(VoiceCommandArgs))
        {
            this.Args = this.BaseArgs as VoiceCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // スキップ中でなければ、ボイスを再生する
            if (mode != CommandExecutionMode.Skip)
            {
                this.PlayVoice(this.Args.ID);
            }

            // MessageLogにボイスを再生するための機能を設定する
            this.SetMessageLogData(this.Args.ID);
        }

        // ボイスを再生する
        private void PlayVoice(string voiceId)
        {
            // The voice plays only when the voice option is on and the ID is not null.
            if (ScenarioSystem.Option.IsPlayVoice && voiceId != null)
            {
                ScenarioSystem.PlayVoice(voiceId);
            }
        }

        // MessageLogにボイスを再生するための機能を設定する
        private void SetMessageLogData(string voiceId)
        {
            ScenarioSystem.LogData.SetVoicePlayButtonClickCallback(this.GetVoicePlayButtonClickCallback(voiceId));
        }

        // voiceIdを含めたボイス再生関数を返す
        // ただし、ボイスが再生できないときはnullを返す
        private Action GetVoicePlayButtonClickCallback(string voiceId)
        {
            // The same two checks decide whether the log gets a callback, and null means the entry
            // has no playable voice. The option is checked only here, when the callback is built;
            // the returned lambda captures voiceId and calls PlayLogVoice without checking again.
            if (!ScenarioSystem.Option.IsPlayVoice || voiceId == null)
            {
                return (null);
            }
            return (() => { ScenarioSystem.PlayLogVoice(voiceId); });
        }
    }
}
