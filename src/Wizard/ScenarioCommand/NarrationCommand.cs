/*
 * Shows a narration line with no speaker. It fills the message window and the log from the text
 * id, marking whether a voice exists. Outside skip mode it plays that voice when the voice option
 * is on. The log entry gets a replay callback only under the same option and voice conditions.
 */
using Wizard.ScenarioData;
using static Wizard.ScenarioFormat;
using System;

namespace Wizard.ScenarioCommand
{
    public class NarrationCommand : CommandBase
    {
        public NarrationCommandArgs Args { get; }

        public NarrationCommand(CommandCtorParam param) : base(param, typeof(NarrationCommandArgs))
        {
            Args = (NarrationCommandArgs)BaseArgs;
            Info.TextId = Args.TextId;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            var rawText = GetRawText(Args.TextId);

            // The window and log are updated in every mode; only the voice is held back while
            // skipping.
            SetMessageWindowData(rawText, Args.Speed, Args.VoiceId);
            SetMessageLogData(Args.TextId, rawText, Args.VoiceId);
            if (mode != CommandExecutionMode.Skip)
            {
                PlayVoice(Args.VoiceId);
            }
        }

        private string GetRawText(string textId)
        {
            ScenarioSystem.IndividualTextList.TryGetValue(textId, out var rawText);
            return rawText;
        }

        private void SetMessageWindowData(string rawText, int? speed, string voiceId)
        {
            // The last argument reports only whether a voice id was given, whatever the voice
            // option is set to.
            ScenarioSystem.MessageWindowData.SetNarration(GetMainText(rawText), GetMessageSpeed(speed), voiceId != null);
        }

        private string GetMainText(string rawText)
        {
            return RubyText.ReplaceDotTagToRubyTag(rawText);
        }

        private int GetMessageSpeed(int? speed)
        {
            // A row without a speed falls back to the scenario's message speed.
            return speed ?? ScenarioSystem.MessageSpeed;
        }

        private void SetMessageLogData(string textId, string rawText, string voiceId)
        {
            ScenarioSystem.LogData.SetNarration(textId, GetLogText(rawText), GetVoicePlayButtonClickCallback(voiceId));
        }

        private string GetLogText(string rawText)
        {
            return RubyText.ReplaceDotTagToRubyTag(RubyText.RemoveRubyTag(rawText));
        }

        private Action GetVoicePlayButtonClickCallback(string voiceId)
        {
            // Returns null when voice playback is off or there is no voice, so the log entry has
            // no replay action.
            return (ScenarioSystem.Option.IsPlayVoice && voiceId != null) ?
                new Action(() => ScenarioSystem.PlayLogVoice(voiceId)) :
                null;
        }

        private void PlayVoice(string voiceId)
        {
            if (ScenarioSystem.Option.IsPlayVoice && voiceId != null)
            {
                ScenarioSystem.PlayVoice(voiceId);
            }
        }
    }
}
