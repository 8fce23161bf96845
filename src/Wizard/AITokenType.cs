/*
 * NONE is 0; the member named Default is 1, so it is not the default value.
 */
namespace Wizard
{
    /// <summary>
    /// トークンの処理対象
    /// </summary>
    public enum AITokenType
    {
        NONE = 0,
        Default = 1,
        Reanimate = 2,
        Choice = 3,
    }
}
