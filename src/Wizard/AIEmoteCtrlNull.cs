using Wizard.Battle.View.Vfx;

namespace Wizard
{
    /// <summary>The emotes of an AI that shows none (the tutorial's): every emote is nothing.</summary>
    public class AIEmoteCtrlNull : IAIEmoteCtrl
    {
    }
}
