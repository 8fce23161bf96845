/*
 * Loads a single forecast icon and attaches it to a card view in two queued steps. The constructor
 * clears any old icon under the subclass key and reserves the key at once. The icon is
 * instantiated and attached only if the reservation is still held when the load has finished.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public abstract class ForecastIconVfxBase : SequentialVfxPlayer
    {
        /// <summary>カードの画像より手前に表示するためにカード画像のLocalPositionのZに足す値</summary>
        public const float OFFSET_Z = -0.1f;

        protected readonly IBattleCardView _view;

        protected abstract string FORECAST_ICON_NAME { get; }
        protected abstract string ResourcePath { get; }

        protected ForecastIconVfxBase(IBattleCardView view, IBattleResourceMgr resourceMgr)
        {
            _view = view;

            // The constructor reads the abstract FORECAST_ICON_NAME and ResourcePath before
            // subclass constructors run. Overrides must therefore not depend on subclass fields.
            view.DestroyChild(FORECAST_ICON_NAME);
            view.ReserveAttachChild(FORECAST_ICON_NAME);

            VfxBase loadVfx = resourceMgr.LoadShardObject(ResourcePath, false);

            Register(loadVfx);

            Register(InstantVfx.Create(() =>
            {
                if (view.HasReservedAttachChild(FORECAST_ICON_NAME) == false)
                {
                    return;
                }

                GameObject icon = resourceMgr.InstantiateSharedObject(ResourcePath);
                icon.SetActive(true);
                view.AttachChild(FORECAST_ICON_NAME, icon, true);

                Setup(icon);
            }));
        }

        protected virtual void Setup(GameObject iconObject)
        {
            iconObject.transform.localPosition = _view.ForecastIconPosition + new Vector3(0, 0, OFFSET_Z);
            iconObject.transform.localScale = _view.ForecastIconScale;
            iconObject.transform.localRotation = Quaternion.identity;
        }
    }
}
