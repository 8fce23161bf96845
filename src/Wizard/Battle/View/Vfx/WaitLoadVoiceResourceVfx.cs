namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// ボイスを読み込んで読み込みが終わるのを待つ: loads the cue sheet of a card's voice so that
    /// later voice steps of the sequence find it. Nothing is loaded during recovery or for an
    /// empty voice id.
    /// </summary>
    public class WaitLoadVoiceResourceVfx : SequentialVfxPlayer
    {
        public IBattleCardView CardView { get; private set; }
        public string VoiceId { get; private set; }

        public WaitLoadVoiceResourceVfx(IBattleCardView cardView, string voiceId)
        {
            CardView = cardView;
            VoiceId = voiceId;

            if (BattleManagerBase.GetIns().IsRecovery || string.IsNullOrEmpty(voiceId))
            {
                return;
            }

            var waitCallbackVfx = new WaitCallbackVfx();
            Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetSoundMgr().LoadVoice(voiceId, waitCallbackVfx.Callback);
            }));
            Register(waitCallbackVfx);
        }
    }
}
