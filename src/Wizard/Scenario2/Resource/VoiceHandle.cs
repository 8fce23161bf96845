namespace Wizard.Scenario2.Resource
{
    /// <summary>
    /// The path depends on the id: temporary voices come from the v/t folder instead of v.
    /// </summary>
    public class VoiceHandle : ResourceHandleBase
    {
        public VoiceHandle(string resourceId)
            : base(resourceId,
                Cute.Toolbox.AssetManager.IsTemporaryVoice(resourceId)
                    ? $"v/t/{resourceId}.acb"
                    : $"v/{resourceId}.acb")
        {
            
        }
    }
}
