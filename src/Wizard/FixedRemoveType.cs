/*
 * None comes last, so the default value is RemoveByBanish.
 */
namespace Wizard
{
    public enum FixedRemoveType
    {
        RemoveByBanish,
        RemoveByDestroy,
        None
    }
}
