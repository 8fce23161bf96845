using Wizard.Battle.View.Vfx;

namespace Wizard
{
    /// <summary>
    /// What an AI shows as emotes: the emote for a point of the battle (a command, the situation,
    /// the emote it answers, an input).
    /// </summary>
    public interface IAIEmoteCtrl
    {
    }
}
