namespace Wizard
{
    /// <summary>
    /// One of the tags the AI's card data puts on a play (of the kinds AIPlayTagType names),
    /// listed for the removal the AI weighs (AIVirtualRemovalInfo). The AIs in the build read
    /// nothing from a tag; the members the tag logic uses come with the AI's virtual cards
    /// (AIVirtualCard), which are not in the build yet.
    /// </summary>
    public class AIPlayTag
    {
    }
}
