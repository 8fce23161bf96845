using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// Plays effects one after another by nesting them as loading and main steps.
    /// </summary>
    public static class VfxChain
    {
        public static VfxBase Of(IEnumerable<VfxBase> vfxs)
        {
            VfxBase result = null;
            foreach (var vfx in vfxs.Where(v => v != null && v.IsVfxNonEmpty()))
                result = result == null ? vfx : VfxWithLoading.Create(result, vfx);
            return result ?? NullVfx.GetInstance();
        }

        public static VfxBase Of(params VfxBase[] vfxs)
        {
            return Of((IEnumerable<VfxBase>)vfxs);
        }
    }
}
