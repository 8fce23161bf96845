/*
 * Carries one settable boolean, IsPlayVoice, which stays false until a caller sets it.
 */
namespace Wizard
{
    /// <summary>
    /// シナリオカットシーンの再生オプション.
    /// </summary>
    public class ScenarioOption
    {
        public bool IsPlayVoice { get; set; }
    }
}
