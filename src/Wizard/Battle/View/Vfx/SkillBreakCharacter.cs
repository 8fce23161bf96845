namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// The characters that break skill texts into lines in effects.
    /// </summary>
    public static class SkillBreakCharacter
    {
    }
}
