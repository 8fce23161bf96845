/*
 * Hides the shared thinking-message object in two sequential steps. It first loads the prefab path
 * shared with ThinkIconShowVfx, then fetches that shared object and deactivates it.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class ThinkIconHideVfx : SequentialVfxPlayer
    {
        public ThinkIconHideVfx(IBattleResourceMgr resourceMgr)
        {
            Register(resourceMgr.LoadShardObject(ThinkIconShowVfx.MESAGE_PREFAB_PATH));

            Register(InstantVfx.Create(() =>
            {
                var resource = resourceMgr.GetSharedObject(ThinkIconShowVfx.MESAGE_PREFAB_PATH);
                resource.SetActive(false);
            }));
        }
    }
}
