namespace Wizard
{
    /// <summary>
    /// One target choice the AI's target-select tags put forward (IAITargetSelectTagCollection).
    /// Nothing in src/ reads a choice yet: the tag logic that fills it is not in the build.
    /// </summary>
    public class AIVirtualTargetSelectInfo
    {
    }
}
