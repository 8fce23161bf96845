/*
 * Colour variants for a protection effect, chosen when CreateProtectionStart is called.
 */
namespace Wizard.Battle.View.Vfx
{
    public enum ProtectionColorType
    {
        DamageCut,
        Indestructible,
        MultiInvalid,
        DamageReflection,
    }
}
