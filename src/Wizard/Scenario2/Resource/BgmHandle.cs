/*
 * Ties a BGM id to both its .acb and .awb files under b/, so they load and unload together.
 */
namespace Wizard.Scenario2.Resource
{
    public class BgmHandle : ResourceHandleBase
    {
        public BgmHandle(string resourceId)
            : base(resourceId, new[] { $"b/{resourceId}.acb", $"b/{resourceId}.awb" })
        {
            
        }
    }
}
