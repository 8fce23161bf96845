/*
 * Shows one line of character dialogue. It looks up the message entry for the argument id and
 * fills the message window with the speaker name and converted text. It writes the same line to
 * the log, then raises the speaker above the other characters in the same group.
 */
using Wizard.ScenarioData;
using static Wizard.ScenarioFormat;

namespace Wizard.ScenarioCommand
{
    public class MessageCommand : CommandBase
    {
        public MessageCommandArgs Args { get; }

        public MessageCommand(CommandCtorParam param) : base(param, typeof(MessageCommandArgs))
        {
            Args = (MessageCommandArgs)BaseArgs;
            Info.TextId = Args.TextId;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // A row with no text id shows nothing and changes no layer.
            if (Args.TextId == null)
            {
                return;
            }

            var messageData = GetMessageData(Args.ID);
            var name = GetName(messageData.NameTextId);
            var rawText = GetRawText(Args.TextId);

            SetMessageWindowData(name, rawText, Args.Speed);
            SetMessageLogData(name, Args.TextId, rawText);
            ControlCharaLayer(messageData.CharaId);
        }

        private MessageData GetMessageData(string id)
        {
            // An id absent from MessageList throws here. The name and text lookups below yield
            // null instead.
            return ScenarioSystem.MessageList[id];
        }

        private string GetName(string nameId)
        {
            ScenarioSystem.NameTextList.TryGetValue(nameId, out var name);
            return name;
        }

        private string GetRawText(string textId)
        {
            ScenarioSystem.IndividualTextList.TryGetValue(textId, out var rawText);
            return rawText;
        }

        private void SetMessageWindowData(string name, string rawText, int? speed)
        {
            var windowData = ScenarioSystem.MessageWindowData;
            windowData.SetName(name);
            windowData.SetMessage(GetMainText(rawText), GetMessageSpeed(speed));
        }

        private string GetMainText(string rawText)
        {
            return RubyText.ReplaceDotTagToRubyTag(rawText);
        }

        private int GetMessageSpeed(int? speed)
        {
            // A row without a speed uses the scenario's current message speed.
            return speed ?? ScenarioSystem.MessageSpeed;
        }

        private void SetMessageLogData(string name, string textId, string rawText)
        {
            var logData = ScenarioSystem.LogData;
            logData.SetName(name);
            logData.SetMessage(textId, GetLogText(rawText));
        }

        private string GetLogText(string rawText)
        {
            // The log text passes through RemoveRubyTag before the same dot-tag conversion the
            // window uses.
            return RubyText.ReplaceDotTagToRubyTag(RubyText.RemoveRubyTag(rawText));
        }

        private void ControlCharaLayer(string messageCharaId)
        {
            // A character id of "-" leaves every layer unchanged.
            if (messageCharaId == "-")
            {
                return;
            }

            var charaList = ScenarioSystem.CharaList;

            // Only characters in the speaker's group are touched. A speaker id missing from
            // CharaList throws.
            var currentGroup = charaList[messageCharaId].Group;

            foreach (var pair in charaList)
            {
                var charaId = pair.Key;
                var chara = pair.Value;

                if (chara.Group != currentGroup)
                {
                    continue;
                }

                // Example: with A and B in group 1 and C in group 2, speaker A puts A on the
                // MESSAGE layer, puts B on NORMAL, and leaves C as it was.
                var layer = messageCharaId.Equals(charaId) ? CHARA_LAYER.MESSAGE : CHARA_LAYER.NORMAL;
                chara.SetLayer(layer);
            }
        }
    }
}
