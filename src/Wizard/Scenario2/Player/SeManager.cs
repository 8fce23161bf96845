/*
 * Plays and stops sound effects through the game's sound manager and remembers each played id so
 * StopAll can stop them together. A null fade-in means 0 and a null fade-out means the default
 * given to the constructor.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Scenario2.Player
{
    public partial class SeManager
    {
        readonly float _defaultFadeOutTime;
        /// <summary>
        /// Ids played and not yet stopped; playing the same id twice adds it twice.
        /// </summary>
        readonly List<string> _notStopIds = new List<string>();

        public SeManager(float defaultFadeOutTime)
        {
            _defaultFadeOutTime = defaultFadeOutTime;
        }

        public void Play(string id)
        {
            Play(id, 0, null);
        }

        public void Play(string id, float startTime, float? fadeInTime)
        {
            fadeInTime ??= 0;
            // Start time is given in seconds and passed in milliseconds, so 1.5 becomes 1500.
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(id, fadeInTime.Value, (long)(startTime * 1000));
            _notStopIds.Add(id);
        }

        public void Stop(string id, float? fadeOutTime)
        {
            fadeOutTime ??= _defaultFadeOutTime;
            GameMgr.GetIns().GetSoundMgr().StopSe(id, fadeOutTime.Value);
            // Removes one occurrence only, so an id played twice stays listed until stopped twice.
            _notStopIds.Remove(id);
        }

        public void StopAll(float? fadeOutTime)
        {
            // Each Stop removes the entry at index 0, so the loop ends once every entry,
            // duplicates included, has been stopped.
            while (_notStopIds.Any())
            {
                Stop(_notStopIds[0], fadeOutTime);
            }
        }
    }
}
