using Wizard.Battle.Player.ClassCharacter;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.Emotion
{
    /// <summary>
    /// The emotes of an AI opponent: its leader speaks the lines of the AI's emotion set as a
    /// network opponent's leader does, but only while the AI is connected (a rank match AI that
    /// plays a lost connection falls silent, as a disconnected player would).
    /// </summary>
    public class EnemyAIEmotion : IEmotion
    {
        private readonly NetworkOpponentEmotion _lines;
        private readonly EnemyAI _enemyAI;

        public bool Enable { get; set; } = true;

        /// <param name="emotionId">The emotion set id whose lines the AI speaks.</param>
        public EnemyAIEmotion(string emotionId, IClassCharacter classCharacter, EnemyAI enemyAI)
        {
            _lines = new NetworkOpponentEmotion(emotionId, classCharacter);
            _enemyAI = enemyAI;
        }

        public VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float showTime)
        {
            if (!Enable || (_enemyAI != null && !_enemyAI.IsConnectNetwork))
            {
                return NullVfx.GetInstance();
            }
            return _lines.PlayEmotion(emotionType, showTime);
        }
    }
}
