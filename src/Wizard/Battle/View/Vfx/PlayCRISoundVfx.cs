/*
 * Plays a card view's voice cue with the "vo_" prefix: it stops the view's current voice, starts
 * the cue and ends at once. During recovery the constructor leaves both fields unset, and Play
 * returns without setting IsEnd.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class PlayCRISoundVfx : VfxBase
    {
        private readonly IBattleCardView _view;
        private readonly string _cueName;
        private const string VOICE_HEAD_NAME = "vo_";

        public PlayCRISoundVfx(IBattleCardView view, string cueName)
        {
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            _view = view;
            _cueName = VOICE_HEAD_NAME + cueName;
        }

        public override void Play()
        {
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            // An empty or null cueName leaves only the prefix, since C# concatenates null as
            // empty, so this ends without touching the view.
            if (_cueName == VOICE_HEAD_NAME)
            {
                IsEnd = true;
                return;
            }
            base.Play();

            _view.StopVoice();
            _view.PlayVoice(_cueName);
            IsEnd = true;
        }
    }
}
