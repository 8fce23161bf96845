namespace Wizard.Scenario2.Resource
{
    /// <summary>
    /// Sound effects use only an acb file, unlike BGM and environment sounds.
    /// </summary>
    public class SeHandle : ResourceHandleBase
    {
        public SeHandle(string resourceId)
            : base(resourceId, $"s/{resourceId}.acb")
        {
            
        }
    }
}
