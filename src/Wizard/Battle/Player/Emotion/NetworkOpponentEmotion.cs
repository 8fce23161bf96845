using System.Collections.Generic;
using Wizard.Battle.Player.ClassCharacter;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.Emotion
{
    /// <summary>
    /// The emotes of an opponent over the network: its leader speaks the line of the emotion
    /// (from the emotion master of the opponent's skin) and the emote lasts showTime.
    /// </summary>
    public class NetworkOpponentEmotion : IEmotion
    {
        private readonly string _emotionId;
        private readonly IClassCharacter _classCharacter;

        public bool Enable { get; set; } = true;

        /// <param name="emotionId">The skin (or emotion set) id whose lines the opponent speaks.</param>
        public NetworkOpponentEmotion(string emotionId, IClassCharacter classCharacter)
        {
            _emotionId = emotionId;
            _classCharacter = classCharacter;
        }

        public VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float showTime)
        {
            if (!Enable || _classCharacter == null)
            {
                return NullVfx.GetInstance();
            }
            Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData> lines = GameMgr.GetIns().GetDataMgr().GetEmotionDataBySkinId(_emotionId);
            EmotionVoiceData line;
            if (lines == null || !lines.TryGetValue(emotionType, out line))
            {
                return NullVfx.GetInstance();
            }
            return SequentialVfxPlayer.Create(
                _classCharacter.PlayVoice(line.GetVoiceId(false)),
                WaitVfx.Create(showTime));
        }
    }
}
