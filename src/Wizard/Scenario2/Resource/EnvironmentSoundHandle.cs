/*
 * Ties an environment sound id to both its .acb and .awb files under s/, so they load and unload
 * together.
 */
namespace Wizard.Scenario2.Resource
{
    public class EnvironmentSoundHandle : ResourceHandleBase
    {
        public EnvironmentSoundHandle(string resourceId)
            : base(resourceId, new[] { $"s/{resourceId}.acb", $"s/{resourceId}.awb" })
        {
            
        }
    }
}
