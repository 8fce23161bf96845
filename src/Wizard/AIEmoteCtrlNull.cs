using Wizard.Battle.View.Vfx;

namespace Wizard
{
    /// <summary>The emotes of an AI that shows none (the tutorial's): every emote is nothing.</summary>
    public class AIEmoteCtrlNull : IAIEmoteCtrl
    {
        public VfxBase GetEmote(AIEmoteCmdType cmdType, AISituationInfo situation, ClassCharaPrm.EmotionType receivedEmoteType, int emoteInput)
        {
            return NullVfx.GetInstance();
        }
    }
}
