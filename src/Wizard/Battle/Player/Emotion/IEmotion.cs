using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.Emotion
{
    /// <summary>
    /// The emotes of a side of the battle: the leader says and shows an emotion (greeting,
    /// evolution, defeat...) for a time.
    /// </summary>
    public interface IEmotion
    {
        /// <summary>Emotes are shown (off while a battle is being recovered).</summary>
        bool Enable { get; set; }

        VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float showTime);
    }

    /// <summary>
    /// The player's own emotes, which count how many were played in a turn so that spamming is
    /// held back.
    /// </summary>
    public interface IPlayerEmotion : IEmotion
    {
        int PlayCount { get; }

        void AddPlayCount();

        void ResetPlayCount();
    }

    /// <summary>
    /// Emotes that are never shown (as in replays of the opponent's side, or where emotes are off);
    /// the counting still works.
    /// </summary>
    public class NullPlayerEmotion : IPlayerEmotion
    {
        public int PlayCount { get; private set; }

        public bool Enable { get; set; } = true;

        public VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float showTime)
        {
            return NullVfx.GetInstance();
        }

        public void AddPlayCount()
        {
            PlayCount++;
        }

        public void ResetPlayCount()
        {
            PlayCount = 0;
        }
    }
}
