/*
 * Shows the shared thinking-message object as a two-step sequence. First the shared prefab is
 * loaded by path. Then an instant step fetches the object, puts it on the FrontUI layer, activates
 * it and places it. One constructor fixes it to a single point, while the other ties it to a
 * position function through an UpdatePositionWithFunc component. ThinkIconHideVfx loads the same
 * path and deactivates the same object.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 考え中アイコンを表示する演出　
    /// </summary>
    public class ThinkIconShowVfx : SequentialVfxPlayer
    {
        public const string MESAGE_PREFAB_PATH = "UI/Battle/ThinkMessage";

        public ThinkIconShowVfx(Vector3 position, IBattleResourceMgr resourceMgr)
        {
            Register(resourceMgr.LoadShardObject(MESAGE_PREFAB_PATH));

            Register(InstantVfx.Create(() =>
            {
                var resource = CreateMessageObject(resourceMgr);
                var updatePosition = resource.GetComponent<UpdatePositionWithFunc>();
                // The fixed-position form only sets the function when the prefab already carries
                // the component; without it, only the direct position set below applies.
                if (updatePosition != null)
                {
                    updatePosition.GetPosition = () => position;
                }
                resource.transform.position = position;
            } ));
        }

        public ThinkIconShowVfx(System.Func<Vector3> getPosition, IBattleResourceMgr resourceMgr)
        {
            Register(resourceMgr.LoadShardObject(MESAGE_PREFAB_PATH));

            Register(InstantVfx.Create(() =>
            {
                var resource = CreateMessageObject(resourceMgr);
                // The component is added if it is missing, so in this form the object always gets
                // the position function.
                var updatePosition = NGUITools.AddMissingComponent<UpdatePositionWithFunc>(resource.gameObject);
                updatePosition.GetPosition = getPosition;
                resource.transform.position = getPosition();
            }));
        }

        private GameObject CreateMessageObject(IBattleResourceMgr resourceMgr)
        {
            var resource = resourceMgr.GetSharedObject(MESAGE_PREFAB_PATH);
            // Because the object is shared, the show and hide vfx act on the same instance; the
            // last one to run decides its visibility.
            resource.layer = LayerMask.NameToLayer("FrontUI");
            resource.SetActive(true);
            
            return resource;
        }
    }
}
